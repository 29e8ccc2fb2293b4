/*
 * Stand-in for the video server, which can't be had. It listens on 127.0.0.1 and answers VISvr
 * through the SDK stand-in (stubs/VISdk): the HELLO metadata; the SOAP requests for server
 * information, cameras and the camera-number query; the day minute ticker (command 324); the
 * recording and motion spans of a day; presets and PTZ commands; live frames and clip downloads.
 * Login, cameras, recordings, motion spans and presets come from its data file (viserver.xml).
 * Frames are small raw 24-bit images; playback streams are not served.
 * Usage: VIServer.exe [data file] [port]
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using Videoinsight.LIB;

namespace VIServerStandIn
{
    public class Span
    {
        [XmlAttribute] public int Camera;
        [XmlAttribute] public DateTime Start;
        [XmlAttribute] public DateTime End;
    }

    public class Preset
    {
        [XmlAttribute] public int Camera;
        [XmlAttribute] public int ID;
        [XmlAttribute] public string Name;
    }

    [XmlRoot("VIServer")]
    public class ServerData
    {
        [XmlAttribute] public long ID;
        [XmlAttribute] public string ServerName;
        [XmlAttribute] public string Version;
        [XmlAttribute] public string TimeZoneInfo;
        [XmlAttribute] public string MACAddress;
        [XmlAttribute] public string User;
        [XmlAttribute] public string Password;
        [XmlElement("Camera")] public List<CameraInformation> Cameras = new List<CameraInformation>();
        [XmlElement("Recording")] public List<Span> Recordings = new List<Span>();
        [XmlElement("Motion")] public List<Span> Motions = new List<Span>();
        [XmlElement("Preset")] public List<Preset> Presets = new List<Preset>();
    }

    public class VIStandInServer : IDisposable
    {
        private const int FrameWidth = 16, FrameHeight = 12;
        private readonly ServerData m_data;
        private readonly TcpListener m_listener;

        public VIStandInServer(string dataFile, int port)
        {
            using (FileStream fs = File.OpenRead(dataFile))
                m_data = (ServerData)new XmlSerializer(typeof(ServerData)).Deserialize(fs);
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
        }

        public void Dispose()
        {
            m_listener.Stop();
        }

        public static void Main(string[] args)
        {
            string dataFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "viserver.xml");
            using (VIStandInServer server = new VIStandInServer(dataFile, args.Length > 1 ? int.Parse(args[1]) : 4011))
            {
                Console.WriteLine("Video server stand-in on 127.0.0.1:" + server.Port);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = m_listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>Reads one request (client type, length, body), answers it and closes.</summary>
        private void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream ns = client.GetStream())
            {
                try
                {
                    byte[] head = Read(ns, 5);
                    byte[] body = Read(ns, BitConverter.ToInt32(head, 1) - 4);
                    byte[] reply = head[0] == (byte)VITypes.ClientType.VI_DBXML
                        ? AnswerSoap(XDocument.Parse(Encoding.ASCII.GetString(body)))
                        : Answer((ClientRequestHeader)VISerialization.DeserializeObject(body, 0, body.Length), ns);
                    if (reply != null)
                        ns.Write(reply, 0, reply.Length);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("VIServer: " + e.Message);
                }
            }
        }

        private static byte[] Read(Stream s, int length)
        {
            byte[] buffer = new byte[length];
            for (int offset = 0, n; offset < length; offset += n)
            {
                if ((n = s.Read(buffer, offset, length - offset)) == 0)
                    throw new EndOfStreamException();
            }
            return buffer;
        }

        private byte[] AnswerSoap(XDocument request)
        {
            Func<string, string> field = name => request.Descendants().First(e => e.Name.LocalName == name).Value;
            if (field("UID") != m_data.User || field("PWD") != m_data.Password)
                return null;
            switch ((VITypes.CommandCodes)Enum.Parse(typeof(VITypes.CommandCodes), field("CommandCode")))
            {
                case VITypes.CommandCodes.VI_CMD_SYSTEM_INFORMATION:
                    return ToXml(new ServerInformation { ID = m_data.ID, TimeZoneInfo = m_data.TimeZoneInfo });
                case VITypes.CommandCodes.VI_CMD_GET_CAMERA_INFO:
                    return ToXml(m_data.Cameras.ToArray());
                case VITypes.CommandCodes.VI_CMD_GET_SEARCH_FILE_ID:
                    return ToXml(Query(field("StrParameter1")));
            }
            return null;
        }

        private static byte[] ToXml(object obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new XmlSerializer(obj.GetType()).Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        /// <summary>SELECT columns FROM dbo.table [WHERE filter] over the server's tables.</summary>
        private DataSet Query(string sql)
        {
            Match m = Regex.Match(sql, @"^\s*SELECT\s+(.+?)\s+FROM\s+dbo\.(\w+)(?:\s+WHERE\s+(.+))?$", RegexOptions.IgnoreCase);
            DataTable cameras = new DataTable("Cameras");
            cameras.Columns.Add("CameraID", typeof(int));
            cameras.Columns.Add("CameraNumber", typeof(int));
            cameras.Columns.Add("serverID", typeof(long));
            foreach (CameraInformation c in m_data.Cameras)
                cameras.Rows.Add(c.ID, c.cameraNumber, m_data.ID);
            if (!m.Success || !m.Groups[2].Value.Equals(cameras.TableName, StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException(sql);
            string[] columns = m.Groups[1].Value.Split(',').Select(c => c.Trim()).ToArray();
            DataSet ds = new DataSet();
            ds.Tables.Add(new DataView(cameras, m.Groups[3].Value, "", DataViewRowState.CurrentRows).ToTable(false, columns[0] == "*" ? new string[0] : columns));
            return ds;
        }

        private byte[] Answer(ClientRequestHeader request, NetworkStream ns)
        {
            if (request.UID != m_data.User || request.PWD != m_data.Password)
                return null;
            CommonCMDHeader cmd = request.m_obj as CommonCMDHeader;
            object reply = null;
            switch (request.CommandCode)
            {
                case VITypes.CommandCodes.VI_CMD_HELLO:
                    Server server = new Server { DefaultPort = Port, ServerName = m_data.ServerName, Version = m_data.Version };
                    server.Cameras.RegistrationInformation.MACAddress = m_data.MACAddress;
                    server.Cameras.AddRange(m_data.Cameras.Select(c => new Camera { CameraID = c.ID }));
                    reply = server;
                    break;
                case VITypes.CommandCodes.VI_CMD_SETTING:
                    reply = Setting(cmd);
                    break;
                case VITypes.CommandCodes.VI_CMD_LIVE_MOTION_RECTANGLE_PER_DAY:
                    reply = Spans(m_data.Recordings, cmd);
                    break;
                case VITypes.CommandCodes.VI_CMD_LIVE_MOTION_DETECT_PER_DAY:
                    reply = Spans(m_data.Motions, cmd);
                    break;
                case VITypes.CommandCodes.VI_CMD_PLAYBACK_START:
                    reply = cmd == null ? null : Clip(cmd.IntParameter1, DateTime.FromBinary(long.Parse(cmd.StrParameter1)), DateTime.FromBinary(long.Parse(cmd.StrParameter2)));
                    break;
                case VITypes.CommandCodes.VI_CMD_CONNECT_SVR:
                    Live((DataRequestHeader)request.m_obj, ns);
                    break;
                case (VITypes.CommandCodes)324:
                    return DayMinuteTicker(cmd.IntParameter1, DateTime.ParseExact(cmd.StrParameter1, "M.d.yyyy", CultureInfo.InvariantCulture));
            }
            return reply == null ? null : VISerialization.SerializeToArray(reply);
        }

        private object Setting(CommonCMDHeader cmd)
        {
            lock (m_data.Presets)
            {
                switch (cmd.StrParameter1)
                {
                    case "GetPresets":
                        return new ArrayList(m_data.Presets.Where(p => p.Camera == cmd.IntParameter1)
                            .Select(p => new IPCPreset { PresetID = p.ID, PresetName = p.Name }).ToList());
                    case "SetPreset":
                    case "DeletePreset":
                        int id = int.Parse(cmd.StrParameter2);
                        m_data.Presets.RemoveAll(p => p.Camera == cmd.IntParameter1 && p.ID == id);
                        if (cmd.StrParameter1 == "SetPreset")
                            m_data.Presets.Add(new Preset { Camera = cmd.IntParameter1, ID = id, Name = cmd.StrParameter3 });
                        break;
                    default:
                        Trace.WriteLine("VIServer: camera " + cmd.IntParameter1 + " " + cmd.StrParameter1 + " " + cmd.StrParameter2);
                        break;
                }
            }
            return null;
        }

        private bool Recorded(int camera, DateTime from, DateTime to)
        {
            return m_data.Recordings.Any(r => r.Camera == camera && r.Start < to && from < r.End);
        }

        /// <summary>192 bytes, one bit a minute of the day, the lowest bit of each byte first.</summary>
        private byte[] DayMinuteTicker(int camera, DateTime day)
        {
            byte[] ticker = new byte[192];
            for (int minute = 0; minute < 1440; minute++)
            {
                if (Recorded(camera, day.AddMinutes(minute), day.AddMinutes(minute + 1)))
                    ticker[minute / 8] |= (byte)(1 << (minute % 8));
            }
            return ticker;
        }

        /// <summary>The spans of the camera that overlap the request's StrParameter1 to StrParameter2.</summary>
        private static DataSet Spans(List<Span> spans, CommonCMDHeader cmd)
        {
            DateTime from = DateTime.Parse(cmd.StrParameter1), to = DateTime.Parse(cmd.StrParameter2);
            DataTable table = new DataTable("Spans");
            table.Columns.Add("StartTime", typeof(DateTime));
            table.Columns.Add("EndTime", typeof(DateTime));
            foreach (Span s in spans.Where(s => s.Camera == cmd.IntParameter1 && s.Start < to && from < s.End).OrderBy(s => s.Start))
                table.Rows.Add(s.Start, s.End);
            DataSet ds = new DataSet();
            ds.Tables.Add(table);
            return ds;
        }

        /// <summary>One frame a recorded second: width, height, then the frames.</summary>
        private ArrayList Clip(int camera, DateTime start, DateTime end)
        {
            ArrayList clip = new ArrayList { FrameWidth, FrameHeight };
            for (DateTime t = start; t < end; t = t.AddSeconds(1))
            {
                if (Recorded(camera, t, t.AddSeconds(1)))
                    clip.Add(Frame(t));
            }
            return clip;
        }

        private static byte[] Frame(DateTime time)
        {
            byte[] pixels = new byte[FrameWidth * FrameHeight * 3];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = (byte)time.TimeOfDay.TotalSeconds;
            return pixels;
        }

        /// <summary>Key frames behind an 18-byte DATA_FRAME_HEADER, five a second, until the client leaves.</summary>
        private void Live(DataRequestHeader request, NetworkStream ns)
        {
            while (true)
            {
                foreach (int camera in request.CameraList)
                {
                    byte[] pixels = Frame(DateTime.Now);
                    MemoryStream ms = new MemoryStream();
                    BinaryWriter w = new BinaryWriter(ms);
                    w.Write((byte)'V');
                    w.Write((byte)'A');
                    w.Write(18 + pixels.Length);
                    w.Write(camera);
                    w.Write((byte)0);
                    w.Write((byte)1);
                    w.Write((short)FrameWidth);
                    w.Write((short)FrameHeight);
                    w.Write((short)0);
                    w.Write(pixels);
                    ns.Write(ms.ToArray(), 0, (int)ms.Length);
                }
                Thread.Sleep(200);
            }
        }
    }
}
