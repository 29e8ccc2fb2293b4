/*
 * Sends raw HTTP GET requests over TCP to the CGI server that ClsCGIDecode starts, then checks
 * what its events deliver. The constructor subscribes to the tile-settings, monitor-off and
 * screen-division events before starting the server on a port chosen by the system, and Dispose
 * stops it. Query parameters numbered from 1 become tiles keyed from 0. Shared playback parameters
 * are copied into every tile, and a request from an address other than the configured server
 * address is answered 403 without raising events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using CALRIVEX.monitor;
using CALRIVEX.monitor.ImageWindow;
using Xunit;

namespace CALRIVEX.Tests
{
    // The monitor's CGI path: the central server's HTTP requests to ClsCGIReception, parsed by
    // ClsCGIDecode into the events the monitor's window handles.
    public class MonitorTests : IDisposable
    {
        /// <summary>
        /// Each test gets a fresh decoder and server, because xUnit creates a new instance for
        /// every Fact.
        /// </summary>
        private readonly ClsCGIDecode decoder = new ClsCGIDecode(1);
        private readonly List<Dictionary<int, ClsPSAPISetting>> tiles = new List<Dictionary<int, ClsPSAPISetting>>();
        private readonly List<int> off = new List<int>();
        private clsCGIParts division;

        public MonitorTests()
        {
            // The dictionary is copied so each recorded entry keeps the tiles of its own request,
            // even if the decoder reuses its dictionary.
            decoder.PSAPISettingEvent += (s, list) => tiles.Add(new Dictionary<int, ClsPSAPISetting>(list));
            decoder.MonitorOffEvent += (s, list) => off.AddRange(list);
            decoder.MonDivEvent += (s, parts) => division = parts;
            decoder.CGIServerLocalIPA = "127.0.0.1";
            decoder.CGIServerIPAddress = "127.0.0.1";
            // Port 0 lets the system pick a port. Request then reads CGIServerPortNum after the
            // start, so the server must put the bound port back into it.
            decoder.CGIServerPortNum = 0;
            decoder.CGIServerStart();
        }

        public void Dispose()
        {
            decoder.CGIServerStop();
        }

        // sends the request as the server does and returns the answer's status line
        private string Request(string target)
        {
            // A new connection per request. Only the status line is read before the client is
            // disposed.
            using (TcpClient client = new TcpClient("127.0.0.1", decoder.CGIServerPortNum))
            {
                byte[] request = Encoding.ASCII.GetBytes("GET " + target + " HTTP/1.1\r\nHost: monitor\r\n\r\n");
                client.GetStream().Write(request, 0, request.Length);
                return new StreamReader(client.GetStream(), Encoding.ASCII).ReadLine();
            }
        }

        [Fact]
        public void LiveAndPlaybackRequestsReachTheDecodersEventsWithTheirSettings()
        {
            // The Base64 forms of both strings end in '=' padding, and the password itself
            // contains '='. The values must therefore be split only at the first '=' of each pair.
            string user = Convert.ToBase64String(Encoding.ASCII.GetBytes("admin"));
            string password = Convert.ToBase64String(Encoding.ASCII.GetBytes("12=45"));
            // POS2 is present but empty, which turns off tile index 1, position 2 counted from 0.
            // IP4POS1 becomes tile 0 with the address and channel split at the slash.
            Assert.Equal("HTTP/1.0 200 OK", Request("/cgi-bin/live.cgi?SCREEN=4&PATTERN=0&IP4POS1=127.0.0.5/3&PORT1=8080"
                + "&VCODEC1=H264&USR1=" + user + "&PASSWD1=" + password + "&MODEL1=DG-ND400&POS2="));

            Assert.Equal("4", division.SCREEN);
            Assert.Equal("0", division.PATTERN);
            Assert.Equal(new[] { 1 }, off);
            ClsPSAPISetting live = Assert.Single(tiles)[0];
            Assert.Equal("127.0.0.5", live.IPAddress);
            Assert.Equal(3, live.CHNo);
            Assert.Equal(8080, live.PortNo);
            Assert.Equal((int)StreamEnum.H264, live.StreamFormat);
            Assert.Equal("admin", live.USRName);
            Assert.Equal("12=45", live.PassWD);
            // The device type is derived from the MODEL value of the tile.
            Assert.Equal((int)deviceType.NDRecorder, live.DeviceType);

            // each tile's model, URL-encoded as the server sends it, after the tiles' addresses
            Request("/cgi-bin/playback.cgi?PB_POS1=127.0.0.5/2&PORT1=80&PB_POS2=127.0.0.6&PORT2=81"
                + "&PLAYCMD=GOTODATE&TIME=200102030405&STEP=1&MODEL1=DG-N%44400&MODEL2=DG-HD616");
            Dictionary<int, ClsPSAPISetting> play = tiles[1];
            Assert.Equal(new[] { "127.0.0.5", "127.0.0.6" }, new[] { play[0].IPAddress, play[1].IPAddress });
            Assert.Equal(new[] { 2, 1 }, new[] { play[0].CHNo, play[1].CHNo });
            Assert.Equal(81, play[1].PortNo);
            // PLAYCMD, TIME and STEP appear once in the query but are copied into every tile,
            // which is why tile 1's command and tile 0's time are both checked.
            Assert.Equal("GOTODATE", play[1].PLAYCMD);
            Assert.Equal("200102030405", play[0].TIME);
            Assert.Equal(1, play[0].STEP);
            Assert.Equal("DG-ND400", play[0].MODEL);
            Assert.Equal((int)deviceType.NDRecorder, play[0].DeviceType);
            Assert.Equal((int)deviceType.AEsRecorder, play[1].DeviceType);
        }

        [Fact]
        public void ARequestFromAnotherAddressThanTheServersIsRefused()
        {
            // The request still comes from the loopback address used before, but it no longer
            // matches the configured server address.
            decoder.CGIServerIPAddress = "127.0.0.2";
            Assert.Equal("HTTP/1.0 403 Forbidden", Request("/cgi-bin/live.cgi?SCREEN=1&PATTERN=0"));
            // The refused request raised no division event, so the field is still null from this
            // fresh test instance.
            Assert.Null(division);
        }
    }
}
