/*
 * Saves six connection-flow values, from enums and a VpnServerQuery to two booleans, each under
 * its own key, and exposes the bound ConnectionFlowConfig snapshot. The registration creates its
 * ISettings with both key and prefix "ConnectionFlow" and binds options to the section of the same
 * name. Every Get/Set pair shares one literal key string, so renaming one side alone would make it
 * read a different entry than the other side writes.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Models.Settings;

internal class ConnectionFlowConfigStore : IConnectionFlowConfigStore
{
    private readonly ISettings _settings;
    private readonly IOptionsMonitor<ConnectionFlowConfig> _cached;

    public ConnectionFlowConfigStore(ISettings settings, IOptionsMonitor<ConnectionFlowConfig> options)
    {
        _settings = settings;
        _cached = options;
    }

    public ConnectionFlowConfig Cached => _cached.CurrentValue;

    public Task<VpnProtocol> GetVpnProtocol() => _settings.Get<VpnProtocol>("VpnProtocol");

    public Task SetVpnProtocol(VpnProtocol value) => _settings.Write("VpnProtocol", value);

    public Task<ConnectionProtocol> GetConnectionProtocol() => _settings.Get<ConnectionProtocol>("ConnectionProtocol");

    public Task SetConnectionProtocol(ConnectionProtocol value) => _settings.Write("ConnectionProtocol", value);

    public Task<ConnectionType> GetConnectionType() => _settings.Get<ConnectionType>("ConnectionType");

    public Task SetConnectionType(ConnectionType value) => _settings.Write("ConnectionType", value);

    public Task<VpnServerQuery> GetConnectionQuery() => _settings.Get<VpnServerQuery>("ConnectionQuery");

    public Task SetConnectionQuery(VpnServerQuery value) => _settings.Write("ConnectionQuery", value);

    public Task<bool> GetShouldConnectAfterStartup() => _settings.Get<bool>("ShouldConnectAfterStartup");

    public Task SetShouldConnectAfterStartup(bool value) => _settings.Write("ShouldConnectAfterStartup", value);

    public Task<bool> GetPostQuantumCryptographyEnabled() => _settings.Get<bool>("PostQuantumCryptographyEnabled");

    public Task SetPostQuantumCryptographyEnabled(bool value) => _settings.Write("PostQuantumCryptographyEnabled", value);
}

public static class ConnectionFlowConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForConnectionFlowConfig(this IServiceCollection services)
    {
        services.AddOptions<ConnectionFlowConfig>().BindConfiguration("ConnectionFlow");
        return services.AddSingleton<IConnectionFlowConfigStore>(provider =>
        {
            // Key and prefix are both "ConnectionFlow" here, where several sibling stores pass
            // "local" as the key.
            var settings = provider.GetRequiredService<ISettings>().Create((SettingsKey)"ConnectionFlow", new SettingsPrefix("ConnectionFlow"));
            // Registered as a singleton, so this factory runs at most once per root provider and
            // every consumer shares the same store and ISettings.
            return ActivatorUtilities.CreateInstance<ConnectionFlowConfigStore>(provider, settings);
        });
    }
}
