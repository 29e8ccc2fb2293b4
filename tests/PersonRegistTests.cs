/*
 * Runs the registration requests against two in-process face servers that load the same data file.
 * The broker is the first port written to a temporary XML config, and the other server is a plain
 * node. The constructor starts both servers, writes the config, sets the check key and reads the
 * version through the broker, so each test begins with the library aimed at both servers. Dispose
 * stops them and deletes the config. Registered posts the list request to one server and returns
 * the parsed reply, which the tests use to check counts and rows after reading or changing the
 * data.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using CALRIVEX.Stubs.FaceServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PersonRegist;
using Xunit;

namespace CALRIVEX.Tests
{
    /// <summary>
    /// 036's requests to the face-matching servers, against two instances of the stand-in of
    /// stubs/FaceServer (a broker and a matching node), named in a config file of the test's own.
    /// </summary>
    public class PersonRegistTests : IDisposable
    {
        /// <summary>
        /// The data file is read from beside the test assembly. Both servers in each test start
        /// from its contents.
        /// </summary>
        private static readonly string Data = Path.Combine(Path.GetDirectoryName(typeof(PersonRegistTests).Assembly.Location), "faceserver.json");
        private readonly FaceServer broker = new FaceServer(Data);
        private readonly FaceServer node = new FaceServer(Data);
        private readonly int brokerPort;
        /// <summary>
        /// GetTempFileName creates an empty file and returns its path. UseServers overwrites it,
        /// and the same path with ".json" added names the reduced data file in the list test.
        /// </summary>
        private readonly string config = Path.GetTempFileName();

        public PersonRegistTests()
        {
            // Port 0 is passed to Start, and the returned value is used as the broker's port. It
            // is kept for the direct post at the end of the apply test.
            brokerPort = broker.Start(0);
            // The broker's port goes first, so UseServers writes it with Broker="true" and the
            // node's with "false".
            UseServers(brokerPort, node.Start(0));
            JsonUtil.SetCheckKey("127.0.0.1");
            // FMUnitVersion is static, so each test instance sets it from the broker before any
            // request. The count test checks it through IsFMVer4_00.
            CommonUtil.FMUnitVersion = CommonUtil.GetServerVersion("127.0.0.1", brokerPort.ToString());
        }

        public void Dispose()
        {
            broker.Stop();
            node.Stop();
            File.Delete(config);
        }

        /// <summary>
        /// Writes one Server element per port, in order, with Broker="true" only at index 0. For
        /// ports 5001 and 5002, 5001 becomes the broker and 5002 a plain node. Each call replaces
        /// the whole file, so a test can aim the library at other servers partway through.
        /// </summary>
        private void UseServers(params int[] ports)
        {
            File.WriteAllText(config, "<FaceMatchingConfig><SrvProtocol>http</SrvProtocol><ReqUserAgent>Tests</ReqUserAgent><ReqTimeout>5000</ReqTimeout><Servers>"
                + string.Concat(ports.Select((p, i) => "<Server Broker=\"" + (i == 0 ? "true" : "false") + "\" IpAddr=\"127.0.0.1\" Port=\"" + p + "\" />"))
                + "</Servers></FaceMatchingConfig>");
            // ConfigFile is static and shared by every test in the process, so it is set again on
            // each call.
            XmlConfig.ConfigFile = config;
        }

        // the list request of the registered-face list and of the count after an apply
        private static dynamic Registered(XmlConfig.ServerInfo server)
        {
            JsonUtil json = new JsonUtil();
            InterfaceHeader header = new InterfaceHeader();
            // The status of the reply is written into header.XStatus, and it is checked before the
            // body is parsed.
            string body = json.PostJson(CommonUtil.GetInterfaceUrl(ParameterInfo.KEY2_GET_REGISTERED_IMG2, server.IpAddr, server.Port),
                json.CreateJsonForRegistFaceList("2"), header);
            Assert.Equal(FaceMatchingConst.RES_OK, header.XStatus[0]);
            return json.JsonToDynamicData(body);
        }

        [Fact]
        public void ListHasARowAndItsDateForEachStoredPerson()
        {
            // the shipped data less its third person
            JObject data = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(Data), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            // Removing the last array element leaves two persons, which is the count asserted
            // below. DateParseHandling.None keeps the date strings exactly as written, so the
            // rewritten file holds them unchanged.
            data["persons"].Last.Remove();
            File.WriteAllText(config + ".json", data.ToString());
            FaceServer two = new FaceServer(config + ".json");
            try
            {
                // Only the reduced server is configured, so it becomes the broker that
                // GetBrokerNode returns.
                UseServers(two.Start(0));
                // as the list's LoadPerson and ToPersonData read each entry
                dynamic list = Registered(XmlConfig.GetBrokerNode());
                // Here data_count is compared as a number after ToString on the dynamic value. The
                // count test compares it as a string instead.
                Assert.Equal(2, int.Parse(list.data_count.ToString()));
                // Each regist_date is assigned to a string first, so LocalDateTime receives a
                // string. The expected values are UTC instants converted with ToLocalTime, so the
                // check holds in any time zone.
                DateTime[] dates = ((IEnumerable)list.sect_result).Cast<dynamic>()
                    .Select(d => { string registDate = d.regist_date; return DateTimeUtil.LocalDateTime(registDate); }).ToArray();
                Assert.Equal(new[] { new DateTime(2024, 3, 1, 9, 15, 0, DateTimeKind.Utc).ToLocalTime(),
                    new DateTime(2024, 3, 2, 14, 40, 30, 500, DateTimeKind.Utc).ToLocalTime() }, dates);
            }
            finally
            {
                // The extra server is stopped and its file deleted in finally, so a failed
                // assertion still releases them. The two shared servers are left to Dispose.
                two.Stop();
                File.Delete(config + ".json");
            }
        }

        [Fact]
        public void RegisteredCountIsReadFromTheBroker()
        {
            Assert.True(CommonUtil.IsFMVer4_00());
            Assert.NotNull(JsonUtil.GetCheckKey());
            // The shipped data has three persons, so the broker reports "3" and the maximum-count
            // check is in range.
            Assert.Equal("3", (string)Registered(XmlConfig.GetBrokerNode()).data_count);
            Assert.Equal(FaceMatchingConst.REG_MAX_CHK_INRANGE, CommonUtil.IsRegistMaxOver());

            // A listener bound to port 0 gets a free port from the system and is stopped at once.
            // This leaves a port with nothing listening on it.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            int port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            // With only the closed port configured, the count check reports REG_MAX_CHK_ERROR and
            // GetServerVersion returns 0.
            UseServers(port);
            Assert.Equal(FaceMatchingConst.REG_MAX_CHK_ERROR, CommonUtil.IsRegistMaxOver());
            Assert.Equal(0, CommonUtil.GetServerVersion("127.0.0.1", port.ToString()));
        }

        [Fact]
        public void ApplyDeletesAndSwitchesMatchingOnEveryServer()
        {
            // what the list window's ChangeList builds: person 1 deleted, person 3 switched to matching
            ArrayList changes = new ArrayList
            {
                new RegImageCond { rtAlearmMatchingInfoId = "1", matching_list_id = "1", lastName = "", firstName = "", age = "", sex = "-1",
                    remarks = "", sensitivity = "1.04", category = "0", display_status = "1", registrationStatus = "3", matchingStatus = "0" },
                new RegImageCond { rtAlearmMatchingInfoId = "3", matching_list_id = "3", lastName = "", firstName = "", age = "", sex = "-1",
                    remarks = "", sensitivity = "0.95", category = "2", display_status = "1", registrationStatus = "1", matchingStatus = "0" },
            };
            JsonUtil json = new JsonUtil();
            // The body is built once and posted to each server, so the broker and the node end in
            // the same state.
            string request = json.CreateJsonForRegistAttr("0", changes);
            foreach (XmlConfig.ServerInfo server in XmlConfig.GetAllServer())
            {
                InterfaceHeader header = new InterfaceHeader();
                json.PostJson(CommonUtil.GetInterfaceUrl(ParameterInfo.KEY2_REGISTER_IMG2, server.IpAddr, server.Port), request, header);
                Assert.Equal(FaceMatchingConst.RES_OK, header.XStatus[0]);
            }

            foreach (XmlConfig.ServerInfo server in XmlConfig.GetAllServer())
            {
                dynamic list = Registered(server);
                // The entry with registrationStatus "3" is gone and the other is updated, which
                // leaves persons 2 and 3.
                Assert.Equal("2", (string)list.data_count);
                var persons = ((IEnumerable)list.sect_result).Cast<dynamic>().ToDictionary(p => (string)p.rt_alarm_matching_info_id);
                Assert.Equal(new[] { "2", "3" }, persons.Keys.OrderBy(k => k));
                Assert.Equal("0", (string)persons["3"].matching_status);
                Assert.Equal("Miller", (string)persons["3"].last_name);   // the empty name kept the stored one
                // The "-1" sex in the request did not overwrite the stored value, which stays "1".
                Assert.Equal("1", (string)persons["3"].sex);
            }

            // applying again: person 1 is gone, so the server refuses
            InterfaceHeader again = new InterfaceHeader();
            // The same request still names the deleted person. It is posted only to the broker, by
            // its saved port, and must come back RES_NG.
            json.PostJson(CommonUtil.GetInterfaceUrl(ParameterInfo.KEY2_REGISTER_IMG2, "127.0.0.1", brokerPort.ToString()), request, again);
            Assert.Equal(FaceMatchingConst.RES_NG, again.XStatus[0]);
        }
    }
}
