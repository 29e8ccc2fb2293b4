/*
 * Stand-in for the SDK's clip download. It asks the stand-in server for the recorded frames of
 * one camera between two server-local times (VI_CMD_PLAYBACK_START with a CommonCMDHeader: camera,
 * start and end as DateTime.ToBinary) and writes them as an uncompressed AVI at one frame a second.
 * The answer is an ArrayList: width, height, then one byte[] of 24-bit pixels a frame.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Videoinsight.LIB
{
    public class VIDownload
    {
        private readonly byte[] m_request;
        private readonly string m_ip;
        private readonly int m_port;
        private readonly string m_fileName;
        private ArrayList m_frames;
        private Thread m_thread;
        private volatile bool m_terminate;
        private volatile int m_progress;

        public VIDownload(int cameraID, string user, string pass, long uid, string ip, int port, DateTime start, DateTime end,
            string fileName, bool forceJpg, bool timeStampWaterMark)
        {
            CommonCMDHeader clip = new CommonCMDHeader { IntParameter1 = cameraID, StrParameter1 = start.ToBinary().ToString(), StrParameter2 = end.ToBinary().ToString() };
            m_request = VI.SetRequestHeaderObj(VITypes.ClientType.VI_USER, VITypes.CommandCodes.VI_CMD_PLAYBACK_START, user, pass, (int)uid, clip);
            m_ip = ip;
            m_port = port;
            m_fileName = fileName;
        }

        /// <summary>0 to 100; 100 once the file is written.</summary>
        public int Progress
        {
            get { return m_progress; }
        }

        public void StartClipping()
        {
            using (TcpClient client = new TcpClient(m_ip, m_port))
            using (NetworkStream ns = client.GetStream())
            using (MemoryStream reply = new MemoryStream())
            {
                ns.Write(m_request, 0, m_request.Length);
                ns.CopyTo(reply);
                m_frames = reply.Length > 0 ? VISerialization.DeserializeObject(reply.ToArray(), 0, (int)reply.Length) as ArrayList : null;
            }
            if (IsFiles())
            {
                m_thread = new Thread(WriteAvi) { IsBackground = true };
                m_thread.Start();
            }
        }

        /// <summary>Whether the server holds recorded frames in the span.</summary>
        public bool IsFiles()
        {
            return m_frames != null && m_frames.Count > 2;
        }

        public void TerminateClipping()
        {
            m_terminate = true;
        }

        public void Close()
        {
            m_terminate = true;
            if (m_thread != null && m_thread != Thread.CurrentThread)
                m_thread.Join();
            m_frames = null;
        }

        private void WriteAvi()
        {
            int width = (int)m_frames[0], height = (int)m_frames[1], count = m_frames.Count - 2;
            int frameSize = width * height * 3;
            int moviSize = 4 + count * (8 + frameSize);
            using (BinaryWriter w = new BinaryWriter(File.Create(m_fileName), Encoding.ASCII))
            {
                Chunk(w, "RIFF", 4 + 8 + 192 + 8 + moviSize + 8 + count * 16);
                w.Write("AVI LIST".ToCharArray());
                w.Write(192);
                w.Write("hdrlavih".ToCharArray());
                w.Write(56);
                foreach (int v in new[] { 1000000, frameSize, 0, 0x10, count, 0, 1, frameSize, width, height, 0, 0, 0, 0 })
                    w.Write(v);
                Chunk(w, "LIST", 116);
                w.Write("strlstrh".ToCharArray());
                w.Write(56);
                w.Write("vidsDIB ".ToCharArray());
                foreach (int v in new[] { 0, 0, 0, 1, 1, 0, count, frameSize, -1, 0 })
                    w.Write(v);
                foreach (short v in new short[] { 0, 0, (short)width, (short)height })
                    w.Write(v);
                Chunk(w, "strf", 40);
                foreach (int v in new[] { 40, width, height, 1 | 24 << 16, 0, frameSize, 0, 0, 0, 0 })
                    w.Write(v);
                Chunk(w, "LIST", moviSize);
                w.Write("movi".ToCharArray());
                for (int i = 0; i < count && !m_terminate; i++)
                {
                    Chunk(w, "00db", frameSize);
                    w.Write((byte[])m_frames[i + 2]);
                    m_progress = i * 99 / count;
                }
                Chunk(w, "idx1", count * 16);
                for (int i = 0; i < count; i++)
                {
                    w.Write("00db".ToCharArray());
                    foreach (int v in new[] { 0x10, 4 + i * (8 + frameSize), frameSize })
                        w.Write(v);
                }
            }
            if (!m_terminate)
                m_progress = 100;
        }

        private static void Chunk(BinaryWriter w, string fourcc, int size)
        {
            w.Write(fourcc.ToCharArray());
            w.Write(size);
        }
    }
}
