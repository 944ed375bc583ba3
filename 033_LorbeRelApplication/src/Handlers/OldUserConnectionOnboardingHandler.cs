/*
 * Marks the user as onboarded on the server the first time a VPN connection started by onboarding
 * auto-connect reaches Connected, and records this in app settings so it happens once per
 * logged-in user. Handle filters the event, checks the local flag, calls SetUserAsOnboarded and
 * then saves the flag. SetUserAsOnboarded first tries to PATCH the existing key-value entry and
 * falls back to a POST that creates it. OnUserChanged clears the flag on logout so the flow can
 * run again after the next login.
 */
using Microsoft.Extensions.Logging;
using MediatR;
using LorbeRel.Application.ViewModels.Shell;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Interfaces.Settings;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Models.UiStates;
using VpnState = LorbeRel.Core.Models.Vpn.VpnState;
using LorbeRel.Core.Interfaces.Startup;
using System.Net.Http;

namespace LorbeRel.Application.Handlers;

public class OldUserConnectionOnboardingHandler : IOnUserChange, IEventHandler<VpnConnectionStateChanged>
{
    private const string Value = "true";
    private const string Path = "v1/users/storage/key-values";
    private const string Key = "onboarding_completed";
    /// <summary>
    /// Must stay equal to Path + "/" + Key: the PATCH addresses the entry by key in the URL, while
    /// the POST sends Key in the body to Path.
    /// </summary>
    private const string FullPath = "v1/users/storage/key-values/onboarding_completed";

    private static readonly HttpMethod _methodPatch = new("PATCH");

    private readonly IAppSettingsManager _appSettings;
    private readonly IHttpRequestProcessor _httpRequestProcessor;
    private readonly ILogger<OldUserConnectionOnboardingHandler> _logger;

    public OldUserConnectionOnboardingHandler(
        IAppSettingsManager appSettings,
        IHttpRequestProcessor httpRequestProcessor,
        ILogger<OldUserConnectionOnboardingHandler> logger)
    {
        _appSettings = appSettings;
        _httpRequestProcessor = httpRequestProcessor;
        _logger = logger;
    }

    public async Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        // A null ConnectionParameters makes the comparison false, so such events are ignored like
        // any other connection type.
        if (notification.State.State != VpnState.Connected || notification.State.ConnectionParameters?.ConnectionType != ConnectionType.OnboardingAutoConnect)
        {
            return;
        }

        // Once the flag is set, later onboarding auto-connects skip the server requests entirely.
        if (_appSettings.Get().UserHasConnectedToVpn)
        {
            return;
        }

        await SetUserAsOnboarded();

        // Saved whatever the outcome, because SetUserAsOnboarded reports failure only by logging a
        // warning.
        _appSettings.Save(settings => settings.UserHasConnectedToVpn = true);
    }

    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        if (!user.IsLoggedIn())
        {
            // Only logout clears the flag; a user change to another logged-in user leaves it as it
            // was.
            _appSettings.Save(settings => settings.UserHasConnectedToVpn = false);
        }

        return Task.CompletedTask;
    }

    private async Task SetUserAsOnboarded()
    {
        // Update comes first, and any non-success, such as a missing entry, falls through to
        // creation.
        if (await TryUpdateUserOnboardedValue())
        {
            _logger.LogInformation("Successfully updated user onboarded value");
            return;
        }

        if (await TryCreateUserOnboardedValue())
        {
            _logger.LogInformation("Successfully created user onboarded value");
            return;
        }

        _logger.LogWarning("Failed to create user onboarded value");
    }

    private async Task<bool> TryUpdateUserOnboardedValue()
    {
        // The anonymous object has a single property named Value holding "true"; the property name
        // comes from the constant.
        var command = HttpRequestCommandFactory.CreateAuthorized(FullPath, _methodPatch)
            .WithObjectBody(new { Value });

        return (await _httpRequestProcessor.Execute(command)).IsSuccess;
    }
    
    private async Task<bool> TryCreateUserOnboardedValue()
    {
        var command = HttpRequestCommandFactory.CreateAuthorized(Path, HttpMethod.Post)
            .WithObjectBody(new { Key, Value });

        return (await _httpRequestProcessor.Execute(command)).IsSuccess;
    }
}
