/*
 * Tests the server-information client at two levels against a local server that reads sample data
 * from the InfoServerData folder beside the test assembly. ServerInfo is checked for result codes
 * and its range check, and a hand-written TCP listener sends a truncated reply. XMLServerInfo is
 * checked for parsed lists, channel-to-ID lookups and the latest-recorder cache file. ClsAlarm is
 * checked both on top of a live connection and on an unreachable one. Each test gets its own
 * server on a free port, which is stopped in Dispose.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using CALRIVEX.control.Lib.ASC970ServerInfo;
using CALRIVEX.Lib.Alarm;
using CALRIVEX.Lib.RemoteTransObject;
using CALRIVEX.Lib.XML;
using CALRIVEX.Stubs.InfoServer;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>
    /// 028's ServerInfo, 024's XMLServerInfo over it and 026's alarm list, against the
    /// information-service stand-in of stubs/InfoServer (its sample data, on 127.0.0.1).
    /// </summary>
    public class XMLServerInfoTests : IDisposable
    {
        private readonly InfoServer server = new InfoServer(Path.Combine(Path.GetDirectoryName(typeof(XMLServerInfoTests).Assembly.Location), "InfoServerData"));
        private readonly int port;

        public XMLServerInfoTests()
        {
            // Port 0 lets the system choose a free port, and Start returns the port actually
            // bound.
            port = server.Start(0);
        }

        public void Dispose()
        {
            server.Stop();
        }

        private XMLServerInfo Connect()
        {
            return new XMLServerInfo("127.0.0.1", (uint)port, 1, 1);
        }

        private static XMLServerInfo Unreachable()
        {
            // Binding to port 0 and then stopping the listener yields a local port that nothing is
            // listening on, so connection attempts are refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closed = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return new XMLServerInfo("127.0.0.1", (uint)closed, 1, 1);
        }

        [Fact]
        public void ServerInfoGetsStructureListWithItsStatus()
        {
            var si = new ServerInfo();
            si.SetIpAddress("127.0.0.1");
            si.setPortNo((uint)port);

            // The sample data holds units 1 and 2 in that order.
            ResultData units = si.getStructureList(0, 0);
            Assert.Equal(0, units.ErrorCode);
            Assert.Equal(new[] { "1", "2" }, XElement.Parse(units.XmlData).Elements("Unit").Select(u => (string)u.Attribute("UnitID")));

            // status 1 from the server (no camera list for unit 2) is a server error
            ResultData none = si.getStructureList(4, 2);
            // A server status of 1 maps to -12 and leaves XmlData null.
            Assert.Equal(-12, none.ErrorCode);
            Assert.Null(none.XmlData);
            // a unit outside 0..64 is refused before any request
            Assert.Equal(-2, si.getStructureList(4, 65).ErrorCode);
        }

        [Fact]
        public void MapImageCutShortByTheServerIsANetworkError()
        {
            // This listener answers exactly one request by hand so that the reply can be cut
            // short.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task serve = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    var reader = new BinaryReader(client.GetStream());
                    reader.ReadBytes(8);
                    // The second 8 bytes are an ASCII hex length; for example "0000001A" makes the
                    // reader consume 26 more bytes, emptying the request before the reply is sent.
                    reader.ReadBytes(Convert.ToInt32(Encoding.ASCII.GetString(reader.ReadBytes(8)), 16));
                    // status 0, then a map image of 0x64 bytes of which only 10 come
                    byte[] reply = Encoding.ASCII.GetBytes("CL00004R00000085P0000000000000010P000000300000064" + new string('x', 10));
                    // Leaving the using block closes the connection after only 10 of the announced
                    // image bytes.
                    client.GetStream().Write(reply, 0, reply.Length);
                }
            });
            var si = new ServerInfo();
            si.SetIpAddress("127.0.0.1");
            si.setPortNo((uint)((IPEndPoint)listener.LocalEndpoint).Port);
            Assert.Equal(-11, si.getMapImage(1, Path.GetTempFileName()));
            // Waiting on the task ensures the server side finished and surfaces any exception it
            // threw.
            serve.Wait();
            listener.Stop();
        }

        [Fact]
        public void XMLServerInfoAnswersFromTheServerAndCachesTheLatestRecorder()
        {
            XMLServerInfo info = Connect();
            Assert.Equal(1, info.UnitID);
            Assert.False(info.isGlobal);
            Assert.Equal("0", info.iPROSetup);

            ResultDat cams = info.getStructureList((int)CTRL_CAMERA_INFO_XML.CAMERA, 0, info.UnitID);
            Assert.Equal(0, cams.ErrorCode);
            Assert.Equal(new[] { "Gate", "Lobby" }, XElement.Parse(cams.XmlData).Descendants("Camera").Select(c => (string)c.Attribute("Title")));

            // The key is built as 1 * 10000 + 1, that is 10001.
            Assert.Equal("4", (string)XElement.Parse(info.GetMonDevInfo(1 * 10000 + 1)).Attribute("DivScreen"));

            RecorderInfo rec = info.getRecorderInfo(1, 2);
            Assert.Equal("127.0.0.1", rec.IPAddr);
            Assert.Equal(8081, rec.PortNo);
            Assert.Equal(2, rec.ChNo);
            // A channel with no recorder entry yields null rather than an error code.
            Assert.Null(info.getRecorderInfo(1, 3));

            ResultMap map = info.getMapData(1, Path.GetTempFileName());
            Assert.Equal(0, map.ErrorCode);
            // The map image in the sample data is 16 by 12 pixels.
            Assert.Equal(16, map.MapData.Width);
            Assert.Equal(12, map.MapData.Height);

            // 004 reads <CacheFilePath>cache\<unit>_latestrecorder.xml from a new instance
            string cached = Path.Combine(new XMLServerInfo().CacheFilePath, "cache", "1_latestrecorder.xml");
            // Deleting first guarantees that the file read below was written by this request and
            // not left over from an earlier run.
            File.Delete(cached);
            Assert.Equal(0, info.getStructureList((int)getInfoList.RECLATESTINFO, 0, 1).ErrorCode);
            XElement main = XElement.Parse(File.ReadAllText(cached)).Element("MainRecorder");
            Assert.Equal("127.0.0.2", (string)main.Attribute("BackupIPA"));
        }

        [Fact]
        public void HealthFireUnitsAndPrivacyMasksComeFromTheirLists()
        {
            XMLServerInfo info = Connect();
            int status;
            Assert.Equal(0, info.getHlsStsCamFromXML(1, 2, out status));
            Assert.Equal(1, status);
            Assert.Equal(0, info.getHlsStsRecFromXML(1, 1, out status));
            Assert.Equal(0, status);
            // An unknown camera returns -1 and also sets the out status to -1.
            Assert.Equal(-1, info.getHlsStsCamFromXML(1, 9, out status));
            Assert.Equal(-1, status);

            // Single also asserts that the sample data holds exactly one fire-alarm unit, one zone
            // and one mask.
            FireAlarmUnitInfo unit = info.fireAlarmUnitInfoList.Single();
            Assert.Equal(5001, unit.port);
            ZoneAddressInfo zone = info.zoneAddrInfoList.Single();
            Assert.Equal(new object[] { 1, 15, 7, "Stairs", "0100001" }, new object[] { zone.fireAlarmUnitID, zone.zone, zone.addr, zone.zaName, zone.camLIDList.Single() });

            ClsPrivacyMask mask = info.getPrivacyMask.Single();
            Assert.Equal(16, mask.AspectRate.PosX);
            MaskingData area = mask.MaskingDataList.Single();
            // The expected values are the mask rectangle's top X and Y, bottom X and Y, then its
            // colour.
            Assert.Equal(new[] { 1, 1, 4, 3, 2 }, new[] { area.MaskTop.PosX, area.MaskTop.PosY, area.MaskBottom.PosX, area.MaskBottom.PosY, area.Color });
        }

        [Fact]
        public void UnreachableServerGivesMinusOneToCallers()
        {
            XMLServerInfo info = Unreachable();
            // Every call below must report failure through its return value (-1, null or an empty
            // list) instead of throwing.
            ResultDat res = info.getStructureList((int)getInfoList.UNIT, 0, 0);
            Assert.Equal(-1, res.ErrorCode);
            Assert.Null(res.XmlData);
            Assert.Null(info.GetMonDevInfo(10001));
            Assert.Null(info.getRecorderInfo(0, 1));
            Assert.Empty(info.getPrivacyMask);
            Assert.Equal(-1, new ClsAlarm { info = info }.setXML());
        }

        [Fact]
        public void CameraIdTablesMapChannelsToDeviceIdsAndBack()
        {
            // The columns hold strings, so the lookups compare text such as "2" against the
            // integer channel passed in.
            var table = new DataTable();
            foreach (string column in new[] { "IPA", "Chnl", "CameraID", "CameraLID" })
            {
                table.Columns.Add(column);
            }
            table.Rows.Add("127.0.0.1", "2", "12", "5");
            table.Rows.Add("127.0.0.3", "2", "40", "6");

            Assert.Equal("12", XMLServerInfo.getASR500CameraID(2, "127.0.0.1", table));
            Assert.Equal("40", XMLServerInfo.getVISVRCameraID(2, "127.0.0.3", table));
            Assert.Equal("5", XMLServerInfo.getASC970CameraLID("127.0.0.1", "12", table));
            Assert.Equal(2, XMLServerInfo.getASC970ChannelFromVISVR("127.0.0.3", "40", table));
            // A channel with no row for that address gives "", and an ID lookup with no match
            // gives -1.
            Assert.Equal("", XMLServerInfo.getASR500CameraID(3, "127.0.0.1", table));
            Assert.Equal(-1, XMLServerInfo.getASC970Channel("127.0.0.1", "40", table));
            // A null table is accepted and treated as having no match.
            Assert.Equal("", XMLServerInfo.getVISVRCameraID(2, "127.0.0.1", null));
        }

        [Fact]
        public void AlarmListTakesDisplayNamesFromTheServerAndStatesFromTheCaller()
        {
            var alarm = new ClsAlarm { info = Connect() };
            Assert.Equal(0, alarm.setXML());

            // The three arrays are parallel: alarm IDs, their states and a second value per alarm.
            // ID 9 has no entry on the server, so its display data stays null while its state is
            // still kept.
            alarm.setAlarmState(new[] { 1, 2, 3, 9 }, new short[] { 2, 3, 1, 2 }, new short[] { 0, 1, 0, 0 });
            Assert.Equal(new[] { "Gate motion C0100001", "Recorder error R0100001", "Door contact", null },
                alarm.AlmDataList.Select(a => a.myStructAlmXML == null ? null : a.myStructAlmXML.strDisplay));
            Assert.Equal(new short[] { 2, 3, 1, 2 }, alarm.AlmDataList.Select(a => a.nAlarmState));

            // each state report replaces the list
            alarm.setAlarmState(new[] { 2 }, new short[] { 4 }, new short[] { 1 });
            // After the second report only alarm 2 remains, with the new state 4.
            AlarmData only = alarm.AlmDataList.Single();
            Assert.Equal(4, only.nAlarmState);
            Assert.Equal(1, only.myStructAlmXML.nSrcDevType);
        }
    }
}
