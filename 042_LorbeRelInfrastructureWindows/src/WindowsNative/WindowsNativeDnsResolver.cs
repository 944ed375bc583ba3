/*
 * Resolves a host name to its IP addresses through the system resolver, after flushing that host's
 * entry from the Windows DNS client cache.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;

#pragma warning disable SA1650 // Element documentation should have summary
namespace LorbeRel.Infrastructure.Windows.WindowsNative
{
    public class WindowsNativeDnsResolver : IDnsResolver
    {
        [DllImport("dnsapi.dll", EntryPoint = "DnsFlushResolverCacheEntry_A")]
        private static extern int DnsFlushResolverCacheEntry(string hostName);

        public async Task<IReadOnlyCollection<IPAddress>> Resolve(string host, IPEndPoint[] dns = null, CancellationToken token = default)
        {
            // Flushing first keeps the lookup from returning a cached answer; the flush's return
            // value is not read. The token can only cancel this step before it starts, not the
            // lookup that follows.
            await Task.Run(() => DnsFlushResolverCacheEntry(host), token);
            var dnsResult = await System.Net.Dns.GetHostEntryAsync(host);
            return dnsResult.AddressList;
        }
    }
}
