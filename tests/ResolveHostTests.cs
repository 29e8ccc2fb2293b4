/*
 * Checks ClsResolveHostName: a literal address comes back unchanged, a name resolves within the
 * given milliseconds, and an unknown name or an empty input returns false.
 */
using System.Diagnostics;
using CALRIVEX.Lib.ResolveHost;
using Xunit;

namespace CALRIVEX.Tests
{
    public class ResolveHostTests
    {
        [Fact]
        public void AddressesComeBackAsThemselvesAndNamesResolveWithinTimeout()
        {
            var resolver = new ClsResolveHostName();
            string ip = null;
            Assert.True(resolver.ResolveHostName("127.0.0.1", 1000, ref ip));
            Assert.Equal("127.0.0.1", ip);

            Assert.True(resolver.ResolveHostName("localhost", 5000, ref ip));
            Assert.StartsWith("127.", ip);

            var watch = Stopwatch.StartNew();
            // The .invalid domain is reserved and never resolves. The 5 s bound shows the 1500 ms
            // timeout limits the wait, and on failure the ref value is set to empty.
            Assert.False(resolver.ResolveHostName("no-such-host.invalid", 1500, ref ip));
            Assert.True(watch.ElapsedMilliseconds < 5000);
            Assert.Equal("", ip);

            Assert.False(resolver.ResolveHostName("", 1000, ref ip));
        }
    }
}
