/*
 * Clears DNS settings from the ValsaLia adapter, either unconditionally or only when the adapter
 * currently lists an IPv4 DNS server. The device index comes from a caller-supplied async
 * delegate, so it is resolved at call time, and an index of zero stops the clear. After clearing,
 * the network interface list is refreshed in the background.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;


namespace LorbeRel.Infrastructure.Dns;

public class ValsaLiaDnsCleaner : IValsaLiaDnsCleaner
{
    private readonly INetworkManagement _networkManagement;
    private readonly IVpnAdapterInformationProvider _vpnAdapterInformationProvider;
    private readonly INetworkInterfaceRepository _networkInterfaceRepository;
    private readonly ILogger<ValsaLiaDnsCleaner> _logger;

    public ValsaLiaDnsCleaner(
        INetworkManagement networkManagement,
        IVpnAdapterInformationProvider vpnAdapterInformationProvider,
        INetworkInterfaceRepository networkInterfaceRepository,
        ILogger<ValsaLiaDnsCleaner> logger)
    {
        _networkManagement = networkManagement;
        _vpnAdapterInformationProvider = vpnAdapterInformationProvider;
        _networkInterfaceRepository = networkInterfaceRepository;
        _logger = logger;
    }

    public async Task ClearDns(Func<Task<uint>> getDeviceIndex)
    {
        uint deviceIndex = await getDeviceIndex().ConfigureAwait(false);
        // Zero is treated as an unknown index, so a warning is logged and no DNS is changed.
        if (deviceIndex == 0)
        {
            _logger.LogWarning("ValsaLia adapter device index is unknown, DNS not cleared");
            return;
        }

        await _networkManagement.ClearDns(deviceIndex).ConfigureAwait(false);
        // Task.Run starts the refresh without awaiting it, so ClearDns completes once the DNS
        // clear finishes and does not wait for the interface list update.
        Task.Run(() => _networkInterfaceRepository.UpdateCurrentNetworkInterfaces()).SafeIgnore(_logger);
    }

    public async Task ClearDnsIfIpv4Set(Func<Task<uint>> getDeviceIndex)
    {
        if (!HasIpv4Dns())
        {
            _logger.LogInformation("ValsaLia adapter has no IPv4 DNS, nothing to clear");
            return;
        }

        _logger.LogInformation("Clearing leftover IPv4 DNS from ValsaLia adapter");
        await ClearDns(getDeviceIndex).ConfigureAwait(false);
    }

    /// <summary>
    /// Returns false when the adapter cannot be found. Otherwise it returns true if any configured
    /// DNS address is IPv4 (InterNetwork), so an adapter with only IPv6 DNS is left untouched.
    /// </summary>
    private bool HasIpv4Dns()
    {
        // The bool result of the Try call is not used; the null check on the out value decides
        // instead.
        _vpnAdapterInformationProvider.TryGetValsaLiaAdapterInterface(out NetworkInterface? valsaLiaAdapterInterface);
        if (valsaLiaAdapterInterface == null)
        {
            return false;
        }

        return valsaLiaAdapterInterface.GetIPProperties().DnsAddresses
            .Any(address => address.AddressFamily == AddressFamily.InterNetwork);
    }
}
