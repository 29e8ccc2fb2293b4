/*
 * Tests the LicenceKeyManage singleton. The machine ID is built from one of this PC's MAC
 * addresses with a checksum in front. KeyAccepted chains the two checks that the key-entry dialog
 * applies.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using CALRIVEX.control.GUI.Setup;
using Xunit;

namespace CALRIVEX.Tests
{
    public class SetupTests
    {
        private static readonly LicenceKeyManage Lic = LicenceKeyManage.Instance;

        // the chain the key-entry dialog runs on OK
        private static bool KeyAccepted(string key)
        {
            string regNo = "", model = "", seq = "", mac = "", name = "";
            bool main = false, macChanged = false;
            int category = 0;
            // Both checks must pass. The integrity check only runs when the key decodes, and it
            // uses the model and MAC that decoding produced.
            return Lic.GetCheckRegistKeyInfo(key, ref regNo, ref model, ref seq, ref mac)
                && Lic.CheckRegistKeyIntegrity(model, mac, ref main, ref category, ref name, ref macChanged);
        }

        [Fact]
        public void MprIdIsBuiltFromThisPcsNetworkCard()
        {
            // The MAC comes back as 12 hex digits, the same text PhysicalAddress.ToString gives
            // for one of the interfaces.
            string mac = Lic.GetMyPCMACAddress("");
            Assert.Contains(mac, NetworkInterface.GetAllNetworkInterfaces().Select(n => n.GetPhysicalAddress().ToString()));
            Assert.Equal(12, mac.Length);

            Assert.True(Lic.CreateMPRIDInfo(mac, UsrLicenseCtrl.REGKEY_REGION));
            string id = Lic.MPRIDInfo;
            // After the two checksum characters, the ID is 000006 followed by the last 8 hex
            // digits of the MAC.
            Assert.Equal("000006" + mac.Substring(4), id.Substring(2));
            // The checksum is the low byte of the sum of the seven bytes that follow it, in two
            // hex digits. For example, a sum of 0x1A3 gives A3.
            int sum = Enumerable.Range(0, 7).Sum(i => Convert.ToInt32(id.Substring(2 + 2 * i, 2), 16));
            Assert.Equal((sum & 0xFF).ToString("X2"), id.Substring(0, 2));
        }

        [Fact]
        public void WrongKeysAreRefused()
        {
            // The machine ID is created first, matching the order the dialog uses before it checks
            // a key.
            Assert.True(Lic.CreateMPRIDInfo(Lic.GetMyPCMACAddress(""), UsrLicenseCtrl.REGKEY_REGION));

            Assert.False(KeyAccepted("0000000000000000"));   // decodes, but names no product
            // A key with letters and a key of only 15 characters are both refused somewhere along
            // the chain.
            Assert.False(KeyAccepted("12345678ab123456"));
            Assert.False(KeyAccepted("123456789012345"));
        }
    }
}
