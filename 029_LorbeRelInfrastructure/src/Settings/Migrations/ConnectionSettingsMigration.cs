/*
 * Copies connection values from the app settings into the connection flow store and the connection
 * preferences store. Each block is guarded by its own migration status. The settings are read
 * once, and each block writes its values in sequence. Its status is marked only after the last
 * write, so a failure partway leaves the block unmarked, and the next call rewrites every value of
 * that block. The two blocks are independent: one can be copied while the other is already
 * recorded.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Settings.Migrations;

/// <summary>
/// Before startup, moves the connection flow and connection preference values from the legacy
/// settings (SettingsDto) to their own stores, once each, and records each migration, from which
/// on ConnectionConfigFacade reads the stores its setters write.
/// </summary>
public sealed class ConnectionSettingsMigration : IBeforeStartup
{
    private readonly IAppSettingsManager _appSettingsManager;
    private readonly IConnectionFlowConfigStore _connectionFlowStore;
    private readonly ConnectionFlowMigrationStatus _connectionFlowStatus;
    private readonly IConnectionPreferencesConfigStore _connectionPreferencesStore;
    private readonly ConnectionPreferencesMigrationStatus _connectionPreferencesStatus;

    public ConnectionSettingsMigration(
        IAppSettingsManager appSettingsManager,
        IConnectionFlowConfigStore connectionFlowStore,
        ConnectionFlowMigrationStatus connectionFlowStatus,
        IConnectionPreferencesConfigStore connectionPreferencesStore,
        ConnectionPreferencesMigrationStatus connectionPreferencesStatus)
    {
        _appSettingsManager = appSettingsManager;
        _connectionFlowStore = connectionFlowStore;
        _connectionFlowStatus = connectionFlowStatus;
        _connectionPreferencesStore = connectionPreferencesStore;
        _connectionPreferencesStatus = connectionPreferencesStatus;
    }

    public async Task OnBeforeStartup()
    {
        // This one read supplies both blocks. Values changed in the legacy settings after a block
        // is marked are never copied.
        var settings = _appSettingsManager.Get();
        if (!await _connectionFlowStatus.HasRun())
        {
            await _connectionFlowStore.SetVpnProtocol(settings.VpnProtocol);
            await _connectionFlowStore.SetConnectionProtocol(settings.ConnectionProtocol);
            await _connectionFlowStore.SetConnectionType(settings.ConnectionType);
            await _connectionFlowStore.SetConnectionQuery(settings.ConnectionQuery);
            await _connectionFlowStore.SetShouldConnectAfterStartup(settings.ShouldConnectAfterStartup);
            await _connectionFlowStore.SetPostQuantumCryptographyEnabled(settings.PostQuantumCryptographyEnabled);
            // The status is recorded only after every setter above has completed. Once it is
            // marked, later calls never overwrite the flow store from the legacy settings.
            await _connectionFlowStatus.MarkAsRun();
        }

        if (!await _connectionPreferencesStatus.HasRun())
        {
            await _connectionPreferencesStore.SetSelectedAutoConnectTypes(settings.SelectedAutoConnectTypes);
            await _connectionPreferencesStore.SetPreferredLocationQuery(settings.PreferredLocationQuery);
            await _connectionPreferencesStore.SetIsFastestChosenForPreferredLocation(settings.IsFastestChosenForPreferredLocation);
            // The list is copied into an array. If TrustedWifiNetworks were null, this line would
            // throw before the preferences status is marked.
            await _connectionPreferencesStore.SetTrustedWifiNetworks(settings.TrustedWifiNetworks.ToArray());
            await _connectionPreferencesStatus.MarkAsRun();
        }
    }
}
