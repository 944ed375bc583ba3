/*
 * Supplies the values a ValsaLia tunnel needs: the private key, the adapter address and the
 * server's public key. When meshnet is enabled in feature config and requested, stored meshnet
 * keys and the meshnet device IP take precedence. Otherwise the keys come from the connection's
 * ValsaLia credentials via VpnCredentialsProvider, and the address is a fixed default.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.VpnProxy;
using LorbeRel.Service.Meshnet;
using LorbeRel.Service.Contracts.Interfaces.Meshnet;

namespace LorbeRel.Service.Vpn.Configs;

public class ValsaLiaConfigProvider
{
    private readonly IMeshnetKeysStorage _meshnetKeysStorage;
    private readonly IMeshnetServiceFeatureConfig _featureConfig;
    private readonly VpnCredentialsProvider _vpnCredentialsProvider;
    private readonly IMeshnetManagerService _meshnetManagerService;

    public ValsaLiaConfigProvider(
        IMeshnetKeysStorage meshnetKeysStorage,
        IMeshnetServiceFeatureConfig featureConfig,
        VpnCredentialsProvider credentialsProvider,
        IMeshnetManagerService meshnetManagerService)
    {
        _meshnetKeysStorage = meshnetKeysStorage;
        _featureConfig = featureConfig;
        _vpnCredentialsProvider = credentialsProvider;
        _meshnetManagerService = meshnetManagerService;
    }

    public async Task<string> GetPrivateKey(VpnConnectionProxy connection, MeshnetState meshnetState)
    {
        // The feature flag is awaited first. If it is false, meshnetState is not checked. A
        // Disabled state skips key storage even when the feature is on.
        if (await _featureConfig.IsMeshnetEnabled() && meshnetState == MeshnetState.Enabled)
        {
            var keys = await _meshnetKeysStorage.GetKeys();
            // With no stored keys, control falls through to the connection credentials instead of
            // failing.
            if (keys != null)
            {
                return keys.PrivateKey;
            }
        }

        // Throws LorbeRelCoreException if the connection is null, is not ValsaLia, or lacks
        // either key.
        return _vpnCredentialsProvider.GetVpnCredentials(connection).Metadata["private_key"];
    }

    public string GetAdapterAddress(MeshnetState meshnetState)
    {
        string meshnetDeviceIP = _meshnetManagerService.MeshnetDeviceIP;
        // Unlike GetPrivateKey, this ignores the feature flag. An Enabled state with a null or
        // empty device IP also yields the default address.
        if (meshnetState != MeshnetState.Enabled || string.IsNullOrEmpty(meshnetDeviceIP))
        {
            return "10.5.0.2";
        }

        return meshnetDeviceIP;
    }

    public string GetPublicKey(VpnConnectionProxy connection)
    {
        // GetVpnCredentials runs every validation step. A connection lacking private_key therefore
        // throws here even though only public_key is read.
        return _vpnCredentialsProvider.GetVpnCredentials(connection).Metadata["public_key"];
    }
}
