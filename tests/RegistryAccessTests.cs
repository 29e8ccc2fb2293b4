/*
 * Tests ClsRegAccess on a key under HKEY_CURRENT_USER whose name ends in a new GUID, so separate
 * runs don't meet. Stored reads the raw registry value, which lets the facts check what the class
 * wrote back.
 */
using System;
using CALRIVEX.Lib.RegistryAccess;
using Microsoft.Win32;
using Xunit;

namespace CALRIVEX.Tests
{
    public class RegistryAccessTests
    {
        private readonly string key = @"SOFTWARE\CalrivexTests\" + Guid.NewGuid().ToString("N");

        private object Stored(string value)
        {
            using (RegistryKey k = Registry.CurrentUser.OpenSubKey(key))
            {
                // Returns null when the key has not been created, as well as when the value is
                // absent.
                return k == null ? null : k.GetValue(value);
            }
        }

        [Fact]
        public void GetRegDataWritesTheDefaultBackWhenMissingOrOutOfRange()
        {
            var reg = new ClsRegAccess();
            // Default 5 with an allowed range of 0 to 10: a missing value returns 5 and also
            // stores it.
            Assert.Equal(5, reg.getRegData(key, "Speed", 5, 0, 10));
            Assert.Equal(5, Stored("Speed"));

            reg.setRegData(key, "Speed", 7);
            Assert.Equal(7, reg.getRegData(key, "Speed", 5, 0, 10));

            // 99 lies outside 0 to 10, so the read falls back to 5 and overwrites the stored 99.
            reg.setRegData(key, "Speed", 99);
            Assert.Equal(5, reg.getRegData(key, "Speed", 5, 0, 10));
            Assert.Equal(5, Stored("Speed"));

            Assert.Equal("en", reg.getRegData(key, "Lang", "en"));
            Assert.Equal("en", Stored("Lang"));
        }

        [Fact]
        public void LogonDataIsStoredEncodedAndReadBack()
        {
            var reg = new ClsRegAccess();
            reg.SetRegLogonData(key, "User", "operator1");
            // The stored value differs from the plain text, yet reading it back through the class
            // returns the original; a name never written gives null.
            Assert.NotEqual("operator1", Stored("User"));
            Assert.Equal("operator1", reg.GetRegLogonData(key, "User"));
            Assert.Null(reg.GetRegLogonData(key, "Nobody"));
        }
    }
}
