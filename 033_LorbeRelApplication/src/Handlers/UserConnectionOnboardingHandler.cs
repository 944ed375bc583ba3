/*
 * When a VPN connection other than Meshnet reaches Connected and the local UserHasConnectedToVpn
 * flag is false, this handler marks the user as onboarded on the server by writing a key-value
 * entry, then sets the flag so later connections make no request. A user change to a logged-out
 * user clears the flag, so the next qualifying connection writes the entry again. The server write
 * tries a PATCH of the existing entry first and falls back to a POST that creates it. If both
 * fail, it logs a warning. The local flag is saved after the attempt whatever its outcome.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using Microsoft.Extensions.Logging;
using static BrareVan.LorbeRel.Infrastructure.Http.HttpRequestCommandFactory;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Application.Handlers;

public class UserConnectionOnboardingHandler : IOnUserChange, IEventHandler<VpnConnectionStateChanged>
{
    /// <summary>
    /// Sent as the string "true", not a JSON boolean, in both the PATCH and POST bodies.
    /// </summary>
    private const string Value = "true";

    // For onboarding completion API
    private const string Path = "v1/users/storage/key-values";
    private const string Key = "onboarding_completed";
    /// <summary>
    /// FullPath addresses the single entry and is used by PATCH; POST goes to Path and names the
    /// key in its body instead.
    /// </summary>
    private const string FullPath = $"{Path}/{Key}";

    private readonly IAppSettingsManager _appSettings;
    private readonly IHttpRequestProcessor _httpRequestProcessor;
    private readonly ILogger<UserConnectionOnboardingHandler> _logger;

    public UserConnectionOnboardingHandler(IAppSettingsManager appSettings, IHttpRequestProcessor httpRequestProcessor, ILogger<UserConnectionOnboardingHandler> logger)
    {
        _appSettings = appSettings;
        _httpRequestProcessor = httpRequestProcessor;
        _logger = logger;
    }

    public async Task Handle(VpnConnectionStateChanged notification, CancellationToken cancellationToken)
    {
        // Both parts must hold: the state is Connected with any connection type except Meshnet,
        // and the stored flag is false. For example, a Meshnet connection or a second standard
        // connection leaves everything unchanged.
        if (notification.State is { State: VpnState.Connected, ConnectionParameters.ConnectionType: not ConnectionType.Meshnet } && _appSettings.Get().UserHasConnectedToVpn == false)
        {
            // Awaited before the flag is saved. Request failures are only logged inside, so the
            // save still runs after them.
            await SetUserAsOnboarded();
            _appSettings.Save(s =>
            {
                s.UserHasConnectedToVpn = true;
            });
        }
    }

    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        // Only a logout resets the flag; a change to another logged-in user keeps the current
        // value.
        if (!user.IsLoggedIn())
        {
            _appSettings.Save(s =>
            {
                s.UserHasConnectedToVpn = false;
            });
        }
        return Task.CompletedTask;
    }

    private async Task SetUserAsOnboarded()
    {
        // A successful PATCH ends the method without a POST. Any unsuccessful PATCH result leads
        // on to the create attempt.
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
        var update = CreateAuthorized(FullPath, _methodPatch)
            .WithObjectBody(new { value = Value });
        return (await _httpRequestProcessor.Execute(update)).IsSuccess;
    }

    private async Task<bool> TryCreateUserOnboardedValue()
    {
        var create = CreateAuthorized(Path, HttpMethod.Post)
            .WithObjectBody(new { key = Key, value = Value });
        return (await _httpRequestProcessor.Execute(create)).IsSuccess;
    }

    /// <summary>
    /// A single shared PATCH method instance, built from the verb name and used by every update
    /// request.
    /// </summary>
    private static readonly HttpMethod _methodPatch = new("PATCH");
}
