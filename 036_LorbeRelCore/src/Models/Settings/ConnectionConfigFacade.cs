/*
 * Exposes connection flow settings and connection preference settings behind one interface, with
 * two independent migrations. Flow getters consult IsMigrated and preference getters consult
 * IsConnectionPreferencesMigrated. Before its migration has run, a getter reads the legacy
 * settings from the settings manager; afterwards it reads the matching config store.
 * SetSelectedAutoConnectTypes is the only setter that checks migration; the others write straight
 * to a store. The IfChanged setters read the current value through the getter and write only when
 * it differs.
 */
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Core.Models.Settings;

public sealed class ConnectionConfigFacade : IConnectionConfigFacade
{
    private readonly ILogger<ConnectionConfigFacade> _logger;

    private readonly IConnectionFlowConfigStore _store;
    private readonly ConnectionFlowMigrationStatus _migrationStatus;
    private readonly IConnectionPreferencesConfigStore _connectionPreferencesStore;
    /// <summary>
    /// Preferences have their own store and migration status, separate from the flow pair above.
    /// </summary>
    private readonly ConnectionPreferencesMigrationStatus _connectionPreferencesMigrationStatus;
    private readonly IAppSettingsManager _appSettingsManager;
    /// <summary>
    /// Each flag is set on the first fallback of its own migration, so a pending flow migration and
    /// a pending preferences migration each log their own line; volatile makes the write visible
    /// across threads.
    /// </summary>
    private volatile bool _fallbackLogged;
    private volatile bool _connectionPreferencesFallbackLogged;

    public ConnectionConfigFacade(
        IConnectionFlowConfigStore store,
        ConnectionFlowMigrationStatus migrationStatus,
        IConnectionPreferencesConfigStore connectionPreferencesStore,
        ConnectionPreferencesMigrationStatus connectionPreferencesMigrationStatus,
        IAppSettingsManager appSettingsManager,
        ILogger<ConnectionConfigFacade> logger)
    {
        _store = store;
        _migrationStatus = migrationStatus;
        _connectionPreferencesStore = connectionPreferencesStore;
        _connectionPreferencesMigrationStatus = connectionPreferencesMigrationStatus;
        _appSettingsManager = appSettingsManager;
        _logger = logger;
    }

    /// <summary>
    /// Example: before migration this returns the legacy VpnProtocol; once HasRun reports true, the
    /// same call reads the flow store instead.
    /// </summary>
    public async Task<VpnProtocol> GetVpnProtocol()
    {
        if (await IsMigrated())
        {
            return await _store.GetVpnProtocol();
        }

        return _appSettingsManager.Get().VpnProtocol;
    }

    public async Task<ConnectionProtocol> GetConnectionProtocol()
    {
        if (await IsMigrated())
        {
            return await _store.GetConnectionProtocol();
        }

        return _appSettingsManager.Get().ConnectionProtocol;
    }

    public async Task<ConnectionType> GetConnectionType()
    {
        if (await IsMigrated())
        {
            return await _store.GetConnectionType();
        }

        return _appSettingsManager.Get().ConnectionType;
    }

    public async Task<VpnServerQuery> GetConnectionQuery()
    {
        if (await IsMigrated())
        {
            return await _store.GetConnectionQuery();
        }

        return _appSettingsManager.Get().ConnectionQuery;
    }

    public async Task<bool> GetShouldConnectAfterStartup()
    {
        if (await IsMigrated())
        {
            return await _store.GetShouldConnectAfterStartup();
        }

        return _appSettingsManager.Get().ShouldConnectAfterStartup;
    }

    public async Task<bool> GetPostQuantumCryptographyEnabled()
    {
        if (await IsMigrated())
        {
            return await _store.GetPostQuantumCryptographyEnabled();
        }

        return _appSettingsManager.Get().PostQuantumCryptographyEnabled;
    }

    public async Task<AutoConnectType[]> GetSelectedAutoConnectTypes()
    {
        if (await IsConnectionPreferencesMigrated())
        {
            // A migrated store with nothing saved falls back to Off, matching the other
            // defaults in this class.
            return await _connectionPreferencesStore.GetSelectedAutoConnectTypes() ?? new[] { AutoConnectType.Off };
        }

        return _appSettingsManager.Get().SelectedAutoConnectTypes;
    }

    public async Task<VpnServerQuery> GetPreferredLocationQuery()
    {
        if (await IsConnectionPreferencesMigrated())
        {
            // An empty store falls back to a Standard server group query, the same default that
            // the legacy branch below and GetConnectionQueryOrDefault build.
            return await _connectionPreferencesStore.GetPreferredLocationQuery()
                ?? new VpnServerQueryBuilder().OfServerGroup(ServerGroup.Standard).Build();
        }

        return _appSettingsManager.Get().PreferredLocationQuery
            ?? new VpnServerQueryBuilder().OfServerGroup(ServerGroup.Standard).Build();
    }

    public async Task<bool> GetIsFastestChosenForPreferredLocation()
    {
        if (await IsConnectionPreferencesMigrated())
        {
            // The store returns a bool directly, so no fallback applies here, unlike the array and
            // query getters.
            return await _connectionPreferencesStore.GetIsFastestChosenForPreferredLocation();
        }

        return _appSettingsManager.Get().IsFastestChosenForPreferredLocation;
    }

    public async Task<string[]> GetTrustedWifiNetworks()
    {
        if (await IsConnectionPreferencesMigrated())
        {
            return await _connectionPreferencesStore.GetTrustedWifiNetworks() ?? Array.Empty<string>();
        }

        // ToArray returns a new array rather than the legacy collection itself.
        return _appSettingsManager.Get().TrustedWifiNetworks.ToArray();
    }

    public async Task<VpnServerQuery> GetConnectionQueryOrDefault()
    {
        // A null from GetConnectionQuery, from either backend, is replaced with a Standard server
        // group query; GetConnectionQuery itself passes null through unchanged.
        return await GetConnectionQuery() ??
               new VpnServerQueryBuilder().OfServerGroup(ServerGroup.Standard).Build();
    }

    public Task SetVpnProtocol(VpnProtocol value) => _store.SetVpnProtocol(value);

    /// <summary>
    /// Example: if the current protocol equals value, this returns false and writes nothing.
    /// Otherwise it writes through SetVpnProtocol, which always targets the store, and returns
    /// true. Before migration the comparison uses the legacy value.
    /// </summary>
    public async Task<bool> SetVpnProtocolIfChanged(VpnProtocol value)
    {
        var current = await GetVpnProtocol();
        if (current == value)
        {
            return false;
        }

        await SetVpnProtocol(value);
        return true;
    }

    public Task SetConnectionProtocol(ConnectionProtocol value) => _store.SetConnectionProtocol(value);

    /// <summary>
    /// Same compare-then-write pattern as SetVpnProtocolIfChanged, applied to the connection
    /// protocol.
    /// </summary>
    public async Task<bool> SetConnectionProtocolIfChanged(ConnectionProtocol value)
    {
        var current = await GetConnectionProtocol();
        if (current == value)
        {
            return false;
        }

        await SetConnectionProtocol(value);
        return true;
    }

    public Task SetConnectionType(ConnectionType value) => _store.SetConnectionType(value);

    public Task SetConnectionQuery(VpnServerQuery value) => _store.SetConnectionQuery(value);

    public Task SetShouldConnectAfterStartup(bool value) => _store.SetShouldConnectAfterStartup(value);

    public Task SetPostQuantumCryptographyEnabled(bool value) => _store.SetPostQuantumCryptographyEnabled(value);

    /// <summary>
    /// Before migration the choice is kept in the legacy settings, where it is read.
    /// </summary>
    public async Task SetSelectedAutoConnectTypes(AutoConnectType[] value)
    {
        if (await IsConnectionPreferencesMigrated())
        {
            await _connectionPreferencesStore.SetSelectedAutoConnectTypes(value);
            return;
        }

        _appSettingsManager.Save(s => s.SelectedAutoConnectTypes = value);
    }

    /// <summary>
    /// Unlike SetSelectedAutoConnectTypes, this setter and the two below do not check migration and
    /// always write to the preferences store.
    /// </summary>
    public Task SetPreferredLocationQuery(VpnServerQuery value) =>
        _connectionPreferencesStore.SetPreferredLocationQuery(value);

    public Task SetIsFastestChosenForPreferredLocation(bool value) =>
        _connectionPreferencesStore.SetIsFastestChosenForPreferredLocation(value);

    public Task SetTrustedWifiNetworks(string[] value) =>
        _connectionPreferencesStore.SetTrustedWifiNetworks(value);

    /// <summary>
    /// Awaits the flow migration status on every call instead of caching the answer, so each getter
    /// sees the current state.
    /// </summary>
    private async Task<bool> IsMigrated()
    {
        if (await _migrationStatus.HasRun().ConfigureAwait(false))
        {
            return true;
        }

        if (!_fallbackLogged)
        {
            _fallbackLogged = true;
            _logger.LogInformation("Connection flow settings are not migrated yet, reading them from SettingsDto");
        }

        return false;
    }

    /// <summary>
    /// Same check as IsMigrated, but against the connection preferences migration, with its own log
    /// flag and message.
    /// </summary>
    private async Task<bool> IsConnectionPreferencesMigrated()
    {
        if (await _connectionPreferencesMigrationStatus.HasRun().ConfigureAwait(false))
        {
            return true;
        }

        if (!_connectionPreferencesFallbackLogged)
        {
            _connectionPreferencesFallbackLogged = true;
            _logger.LogInformation("Connection preferences settings are not migrated yet, reading them from SettingsDto");
        }

        return false;
    }
}
