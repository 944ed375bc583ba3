/*
 * Chooses which network adapters to whitelist for the current VPN configuration, and adds a second
 * adapter only while meshnet is on and the VPN is not yet connected. The choice is logged to both
 * a memory logger and the class's own file logger.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Vpn;

namespace LorbeRel.Service.Meshnet;

public class WhitelistAdaptersProvider : IWhitelistAdaptersProvider
{
    private readonly IMeshnetManagerService _meshnetManagerService;
    private readonly ISharedFeatureConfig _sharedFeatureConfig;

    private readonly ILogger _memoryLogger;
    private readonly ILogger _fileLogger;

    public WhitelistAdaptersProvider(
        IMeshnetManagerService meshnetManagerService,
        ISharedFeatureConfig sharedFeatureConfig,
        ILoggerFactory loggerFactory)
    {
        _meshnetManagerService = meshnetManagerService;
        _sharedFeatureConfig = sharedFeatureConfig;

        _fileLogger = loggerFactory.CreateLogger<WhitelistAdaptersProvider>();
        // The memory logger is created by the category name MemoryLogger, and the same message
        // goes to both loggers.
        _memoryLogger = loggerFactory.CreateLogger("MemoryLogger");
    }

    public async Task<string[]> GetWhitelistedAdapters(IVpnConfig vpnConfig)
    {
        // When multiple adapters are turned off, the configured adapter is returned without
        // checking the meshnet state.
        if (!await _sharedFeatureConfig.IsMultipleAdaptersEnabled())
        {
            return new[] { vpnConfig.AdapterDescription };
        }

        var meshnetState = await _meshnetManagerService.GetMeshnetState();
        var adapterDescription = vpnConfig.AdapterDescription;

        // For example, with meshnet enabled, the VPN connecting and the adapter description equal
        // to the OpenVPN constant, the result is [Valsalia, OpenVPN], while a Valsalia or any
        // other adapter gives just itself. The comparison is ordinal and case-sensitive, and once
        // the VPN is connected only the configured adapter is whitelisted.
        var result = meshnetState switch
        {
            MeshnetState.Disabled => new[] { vpnConfig.AdapterDescription },
            MeshnetState.VPNDisabledMeshnetEnabled or MeshnetState.VPNConnectingMeshnetEnabled => adapterDescription.Equals(Consts.OpenVpnAdapterDescription)
                ? new[] { Consts.ValsaliaAdapterName, Consts.OpenVpnAdapterDescription }
                : adapterDescription.Equals(Consts.ValsaliaAdapterName)
                    ? new[] { vpnConfig.AdapterDescription }
                    : new[] { vpnConfig.AdapterDescription },
            MeshnetState.VPNConnectedMeshnetEnabled => new[] { vpnConfig.AdapterDescription },
            _ => new[] { vpnConfig.AdapterDescription }
        };

        var adapters = string.Join(", ", result);
        _memoryLogger.LogInformation("Returned adapters to whitelist : {adapters}", adapters);
        _fileLogger.LogInformation("Returned adapters to whitelist : {adapters}", adapters);

        return result;
    }
}
