// Stand-in for the central server's information service, the server side of 028's ServerInfo.
// It listens on 127.0.0.1 and answers each request "CL" + type (D5) + "S" + TLV parameters
// (controller ID, user ID, then a unit, sequence, map or monitor ID) with the file of its data
// folder named "<type>_<ID>.*", else "<type>.*": XML text (status 0, parameter P0000001) or, for
// type 4, the map image bytes (parameter P0000003). A request with no file gets status 1.
// Usage: InfoServer [port, default 18393] [data folder, default InfoServerData beside the exe]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CALRIVEX.Stubs.InfoServer
{
    public class InfoServer
    {
        private const int MAPIMAGE = 4;
        private readonly string _dataDir;
        private TcpListener _listener;

        public InfoServer(string dataDir)
        {
            _dataDir = dataDir;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 18393;
            string dir = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InfoServerData");
            port = new InfoServer(dir).Start(port);
            Console.WriteLine("InfoServer: 127.0.0.1:" + port + ", data " + dir);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts listening (port 0: the system chooses) and returns the port.</summary>
        public int Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;     // stopped
                }
                using (client)
                {
                    try
                    {
                        client.ReceiveTimeout = 10000;
                        Answer(client.GetStream());
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("InfoServer: " + e.Message);
                    }
                }
            }
        }

        private void Answer(NetworkStream ns)
        {
            string head = Read(ns, 8);                  // CLnnnnnS
            int type = int.Parse(head.Substring(2, 5));
            string tlv = Read(ns, Convert.ToInt32(Read(ns, 8), 16));
            string id = null;
            for (int pos = 0, i = 0; pos < tlv.Length; i++)
            {
                int len = Convert.ToInt32(tlv.Substring(pos + 8, 8), 16);
                if (i == 2)
                {
                    id = tlv.Substring(pos + 16, len);
                }
                pos += 16 + len;
            }

            string file = Find(type.ToString("D5") + "_" + id + ".*") ?? Find(type.ToString("D5") + ".*");
            byte[] data = new byte[0];
            string body = "P0000000" + 1.ToString("X8") + (file == null ? "1" : "0");
            if (type == MAPIMAGE)
            {
                if (file != null)
                {
                    data = File.ReadAllBytes(file);
                    body += "P0000003" + data.Length.ToString("X8");
                }
            }
            else
            {
                // the client counts the XML in characters
                string xml = file == null ? "" : File.ReadAllText(file);
                body += "P0000001" + xml.Length.ToString("X8") + xml;
            }
            byte[] reply = Encoding.UTF8.GetBytes("CL" + type.ToString("D5") + "R" + (body.Length + data.Length).ToString("X8") + body);
            ns.Write(reply, 0, reply.Length);
            ns.Write(data, 0, data.Length);
            ns.Flush();
        }

        private string Find(string pattern)
        {
            string[] files = Directory.GetFiles(_dataDir, pattern);
            return files.Length > 0 ? files[0] : null;
        }

        private static string Read(Stream s, int count)
        {
            byte[] buf = new byte[count];
            for (int got = 0, n; got < count; got += n)
            {
                n = s.Read(buf, got, count - got);
                if (n == 0)
                {
                    throw new IOException("request cut short");
                }
            }
            return Encoding.UTF8.GetString(buf);
        }
    }
}
