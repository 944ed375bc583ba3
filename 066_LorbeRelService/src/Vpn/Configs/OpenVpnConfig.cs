/*
 * Produces OpenVPN configuration text for a connection by composing a chain of config and template
 * objects and calling TempOpenVpnConfig.Create on it. Build first tries a chain whose template is
 * downloaded remotely, persisted to a file and cached under a protocol-derived key. If that chain
 * raises LorbeRelCoreException, Build logs a warning and rebuilds with a bundled template. The
 * bundled template is located through the sandbox assemblies cache and cached under its type name.
 * Each attempt assigns a new chain to _tempOpenVpnConfig.
 */
using System.Threading.Tasks;
using Liberation.Configuration;
using Liberation.Vpn.VPN;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Core.Vpn;
using LorbeRel.Infrastructure.Downloads;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.OpenVpn.Configs;
using LorbeRel.Service.OpenVpn.ConfigTemplate;
using LorbeRel.Service.OpenVpn.ConfigTemplate.Common;
using LorbeRel.Service.VpnService;
using LorbeRel.Service.Contracts.Configuration;

namespace LorbeRel.Service.Vpn.Configs;

public class OpenVpnConfig : IVpnConfig
{
    private readonly FileDownloader _fileDownloader;
    private readonly Cache _cache;
    /// <summary>
    /// Not readonly: each Create method assigns a fresh chain here before calling Create, so after
    /// a fallback it holds the bundled-template chain.
    /// </summary>
    private TempOpenVpnConfig _tempOpenVpnConfig;
    private readonly ProxyContractsMapper _mapper;
    private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();

    /// <summary>
    /// VpnManagerCreator reads this value and passes it to OpenVpnOptions as the adapter
    /// description.
    /// </summary>
    public string AdapterDescription => "TAP-LorbeRel Windows Adapter";

    /// <summary>
    /// Reading this property always throws NotImplementedException with a resource message.
    /// </summary>
    public string AdapterName => throw new System.NotImplementedException(LorbeRel.Resources.Properties.Exceptions.AdapterNameNotUsedWithOpenVpn);

    public VpnTechnology VpnTechnology => VpnTechnology.OpenVpn;

    public OpenVpnConfig(
        FileDownloader fileDownloader,
        Cache cache,
        ProxyContractsMapper mapper,
        ISandboxAssembliesCacheProvider assembliesCacheProvider)
    {
        _fileDownloader = fileDownloader;
        _cache = cache;
        _mapper = mapper;
        _assembliesCacheProvider = assembliesCacheProvider;
    }

    /// <summary>
    /// meshnetState is not used for OpenVPN. The downloaded template is tried first. On
    /// LorbeRelCoreException the bundled template is used, and any other exception propagates.
    /// </summary>
    public async Task<string> Build(VpnConnectionProxy connection, MeshnetState meshnetState = MeshnetState.Disabled)
    {
        string serverIp = connection.ServerIp;
        VpnProtocol protocol = _mapper.Map(connection.VpnProtocol);

        try
        {
            return await CreateRemoteOpenVpnConfig(serverIp, protocol);
        }
        catch (LorbeRelCoreException ex)
        {
            _log.Warn($"Failed to create remote OpenVPN config {ex}");
        }

        // Reached only after the remote attempt threw LorbeRelCoreException. Any exception from
        // this fallback propagates to the caller.
        return await CreateOpenVpnConfig(serverIp, protocol);
    }

    private async Task<string> CreateRemoteOpenVpnConfig(string ipAddress, VpnProtocol protocol)
    {
        // The downloader, the file layer and the cache key are all built from the same protocol
        // value, and the cache key comes from TemplateCacheKeyByVpnProtocol.
        _tempOpenVpnConfig = new TempOpenVpnConfig(new OpenVpnTemplatedConfig(
            new OpenVpnXmlConfig(ipAddress, protocol),
            new FileBackedCachedOpenVpnConfigTemplate(
                _cache,
                new FileBackedOpenVpnConfigTemplate(protocol,
                    new RemoteOpenVpnConfigTemplate(_fileDownloader, protocol)),
                new TemplateCacheKeyByVpnProtocol(protocol))));

        return await _tempOpenVpnConfig.Create();
    }

    private async Task<string> CreateOpenVpnConfig(string ipAddress, VpnProtocol protocol)
    {
        // The path comes from TemplateFallbackPathByVpnProtocol. The cache key is the
        // DefaultOpenVpnConfigTemplate type name whatever the protocol.
        _tempOpenVpnConfig = new TempOpenVpnConfig(new OpenVpnTemplatedConfig(
            new OpenVpnXmlConfig(ipAddress, protocol),
            new CachedOpenVpnConfigTemplate(
                _cache,
                new DefaultOpenVpnConfigTemplate(
                    new TemplateFallbackPathByVpnProtocol(protocol, _assembliesCacheProvider)))));

        return await _tempOpenVpnConfig.Create();
    }
}
