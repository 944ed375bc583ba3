/*
 * Turns off duplicate address detection on one network adapter named by a GUID string. Disable
 * resolves that string to the adapter's IPv4 interface index through the interface provider, then
 * asks the interface manager to disable detection on that index. It logs a warning and returns
 * early when no index is found or the manager reports a non-OK error code.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using Liberation.OS.Devices.Interfaces;
using BrareVan.LorbeRel.NetworkConfiguration.InterfaceManagement;

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

public class AdapterDuplicateAddressDetectionDisabler : IAdapterDuplicateAddressDetectionDisabler
{
    private readonly INetworkInterfaceProvider _networkInterfaceProvider;
    private readonly IInterfaceManager _interfaceManager;
    private readonly ILogger<AdapterDuplicateAddressDetectionDisabler> _logger;

    public AdapterDuplicateAddressDetectionDisabler(
        INetworkInterfaceProvider networkInterfaceProvider,
        IInterfaceManager interfaceManager,
        ILogger<AdapterDuplicateAddressDetectionDisabler> logger)
    {
        _networkInterfaceProvider = networkInterfaceProvider;
        _interfaceManager = interfaceManager;
        _logger = logger;
    }

    public void Disable(string interfaceId)
    {
        var wintunInterfaceIndex = GetInterfaceIndex(interfaceId);
        // Zero is the not-found value from GetInterfaceIndex, which returns it for an unparsable
        // id, no matching adapter, an adapter without IPv4 properties, or an exception during
        // lookup.
        if (wintunInterfaceIndex == 0)
        {
            _logger.LogWarning("Unable to disable duplicate address detection, interface {InterfaceId} not found", interfaceId);
            return;
        }

        var errorMessage = _interfaceManager.DisableDuplicateAddressDetection(wintunInterfaceIndex);
        // Failures are only logged; Disable returns void, so callers cannot tell whether detection
        // was actually disabled.
        if (errorMessage.ErrorCode != BrareVan.LorbeRel.NetworkConfiguration.Results.ErrorCode.OK)
        {
            _logger.LogWarning(
                "Failed to disable duplicate address detection for interface {InterfaceId}: {Message}",
                interfaceId,
                errorMessage.Message);
            return;
        }

        _logger.LogInformation("Disabled duplicate address detection for interface {InterfaceId}", interfaceId);
    }

    private uint GetInterfaceIndex(string interfaceId)
    {
        if (!Guid.TryParse(interfaceId, out var interfaceGuid))
        {
            return 0;
        }

        try
        {
            // Ids are compared as parsed GUIDs rather than strings, so differences in letter case
            // or braces still match, and adapters whose id doesn't parse are skipped.
            return (uint?)_networkInterfaceProvider.GetNetworkInterfaces()
                .FirstOrDefault(x => Guid.TryParse(x.Id, out var guid) && guid == interfaceGuid)?
                .GetIPProperties().GetIPv4Properties()?.Index ?? 0;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Unable to get IPv4 interface index for interface {InterfaceId}", interfaceId);
            return 0;
        }
    }
}
