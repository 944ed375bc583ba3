/*
 * Mirrors Meshnet into two analytics context values: a current-state flag taken from the Meshnet
 * service, and a user-preference flag taken from saved app settings. Set and OnLogin write to the
 * context passed in by the caller, while the two event handlers write to the context injected at
 * construction. After the initial values are set, the handlers keep them current.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Application.Services.Notifications.Analytics.Meshnet;

public sealed class MeshnetAnalyticsContextInitializer
    : IAnalyticsContext,
        IUserAnalyticsContext,
        IEventHandler<MeshnetStateEvent>,
        IEventHandler<IsMeshnetEnabledSettingSave>
{
    private readonly IBridaLiaContext _context;
    private readonly IMeshnetService _meshnetService;
    private readonly IAppSettingsManager _settingsManager;

    public MeshnetAnalyticsContextInitializer(
        IBridaLiaContext context,
        IMeshnetService meshnetService,
        IAppSettingsManager settingsManager)
    {
        _context = context;
        _meshnetService = meshnetService;
        _settingsManager = settingsManager;
    }

    public async Task Set(IBridaLiaContext context)
    {
        var state = await _meshnetService.GetMeshnetState();
        // The flag is true only for MeshnetState.Enabled, so every other state is reported as
        // false.
        context.SetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(state == MeshnetState.Enabled);
    }

    public Task OnLogin(IBridaLiaContext context)
    {
        context.UserPreferencesPrivateNetworkEnabled(_settingsManager.Get().IsMeshnetEnabled);
        return Task.CompletedTask;
    }

    public Task OnLogout(IBridaLiaContext context)
    {
        context.UnsetUserPreferencesPrivateNetworkEnabled();
        // Logout clears the preference, but the state flag is set to false rather than unset, so
        // it stays present in the context.
        context.SetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(false);
        return Task.CompletedTask;
    }

    public Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        // The state comes from the event payload, so the service is not queried again.
        _context.SetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(notification.State == MeshnetState.Enabled);
        return Task.CompletedTask;
    }

    public Task Handle(IsMeshnetEnabledSettingSave notification, CancellationToken cancellationToken)
    {
        // The event is used only as a trigger; the value is re-read from settings, so whatever is
        // stored at handling time wins.
        _context.UserPreferencesPrivateNetworkEnabled(_settingsManager.Get().IsMeshnetEnabled);
        return Task.CompletedTask;
    }
}
