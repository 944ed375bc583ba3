/*
 * Declares two async DNS-clearing operations, each handed a callback that asynchronously supplies
 * the device index.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Dns
{
    public interface IValsaLiaDnsCleaner
    {
        Task ClearDns(Func<Task<uint>> getDeviceIndex);
        Task ClearDnsIfIpv4Set(Func<Task<uint>> getDeviceIndex);
    }
}
