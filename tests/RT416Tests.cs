/*
 * Checks RT416Control's search against a local recorder library. Each search logs in with the
 * control's address, port and password, then filters by channel, period and a bit mask of
 * recording types. Matches are left in SearchResult as comma lines ended by CRLF; Search returns 0
 * on success and -1 on a failed login.
 */
using CALRIVEX.control.Lib.RT416Control;
using Xunit;

namespace CALRIVEX.Tests
{
    // RT416Control searches through the DLSDK.dll stand-in (stubs/DLSDK), which lists the
    // recordings of DLSDK.dat: recorder 127.0.0.1:2000, password "rt416".
    public class RT416Tests
    {
        private static RT416Control Recorder(string password)
        {
            // A fresh control is made for each call, so no settings are shared between uses.
            return new RT416Control { IpAddress = "127.0.0.1", PortNo = 2000, Password = password };
        }

        [Fact]
        public void SearchReturnsTheRecordingsOfTheChannelTypeAndPeriodAsResultLines()
        {
            RT416Control rt416 = Recorder("rt416");
            // type bit 2 = SCH; channel 1; the day of 2026/12/01
            Assert.Equal(0, rt416.Search(1, "2026/12/01 00:00:00", "2026/12/01 23:59:59", 1 << 2, 0));
            // Each line holds the channel, start, end, type name and a trailing number, as the
            // library reports them.
            Assert.Equal("1,2026/12/01 09:00:00,2026/12/01 09:30:00,SCH,0\r\n", rt416.SearchResult);

            // all channels, VMD (bit 5) and MAN (bit 1)
            Assert.Equal(0, rt416.Search(0, "2026/12/01 00:00:00", "2026/12/01 23:59:59", (1 << 5) | (1 << 1), 0));
            // Channel 0 matches every channel and the mask ORs two type bits, so a single search
            // returns both the VMD line and the MAN line.
            Assert.Equal("1,2026/12/01 12:00:00,2026/12/01 12:15:00,VMD,1\r\n"
                       + "2,2026/12/01 10:00:00,2026/12/01 11:00:00,MAN,0\r\n", rt416.SearchResult);
        }

        [Fact]
        public void SearchWithAWrongPasswordFailsTheLogin()
        {
            Assert.Equal(-1, Recorder("wrong").Search(1, "2026/12/01 00:00:00", "2026/12/01 23:59:59", 1 << 2, 0));
        }

        [Fact]
        public void EachRecorderKeepsItsOwnSettings()
        {
            RT416Control rt416 = Recorder("rt416");
            // Building a second control with another password must leave the first control's
            // settings alone; otherwise the next search would fail its login.
            Recorder("wrong");
            Assert.Equal(0, rt416.Search(1, "2026/12/01 00:00:00", "2026/12/01 23:59:59", 1 << 2, 0));
        }
    }
}
