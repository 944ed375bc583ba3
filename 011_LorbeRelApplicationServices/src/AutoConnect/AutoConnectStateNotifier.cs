/*
 * Keeps the "vpn.autoconnect" registry entry in step with the persisted auto-connect selection.
 * The after-startup hook and every SelectedAutoConnectTypesChanged event both run Publish. Publish
 * reads the selected types and reduces them to "On" or "Off". It writes only when that value
 * differs from the last one this instance wrote.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.AutoConnect;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.States;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Services.AutoConnect;

/// <summary>
/// Publishes the auto-connect state ("On" / "Off") as the
/// <c>vpn.autoconnect</c> state registry entry.
/// </summary>
public sealed class AutoConnectStateNotifier
    : IAfterStartup, IEventHandler<SelectedAutoConnectTypesChanged>
{
    private readonly IStateRegistry _stateRegistry;
    private readonly IAutoConnectPersistedSettings _autoConnectSettings;
    private readonly ILogger<AutoConnectStateNotifier> _logger;
    /// <summary>
    /// Last state this instance wrote, null until the first Publish, so the first call always
    /// writes. It lives only in memory, so a fresh instance writes once even if the registry
    /// already holds that value.
    /// </summary>
    private string? _lastPublished;

    public AutoConnectStateNotifier(
        IStateRegistry stateRegistry,
        IAutoConnectPersistedSettings autoConnectSettings,
        ILogger<AutoConnectStateNotifier> logger)
    {
        _stateRegistry = stateRegistry;
        _autoConnectSettings = autoConnectSettings;
        _logger = logger;
    }

    public Task OnAfterStartup() => Publish();

    public Task Handle(SelectedAutoConnectTypesChanged notification, CancellationToken cancellationToken)
        => Publish();

    private async Task Publish()
    {
        var selectedTypes = await _autoConnectSettings.GetSelectedAutoConnectTypes().ConfigureAwait(false);
        // Any selected type other than None or Off counts as on; an empty selection or one holding only
        // None or Off gives "Off".
        var state = selectedTypes.Any(type => type != AutoConnectType.None && type != AutoConnectType.Off) ? "On" : "Off";

        // Example: switching from one enabled type to another still yields "On", so the registry
        // write and the debug log are skipped.
        if (state == _lastPublished)
        {
            return;
        }

        _lastPublished = state;
        _stateRegistry.Set("vpn.autoconnect", state, persist: true);
        _logger.LogDebug("Auto-connect state in registry changed to {state}", state);
    }
}
