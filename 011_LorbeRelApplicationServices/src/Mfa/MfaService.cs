/*
 * Keeps the user's MFA status in a field and mirrors it into the app context as the MFA-enabled
 * user preference. The status is read from the provider only when the MFA feature flag is on. A
 * change in status is published as MfaStatusChanged. A login change sets or clears the context,
 * and an MfaStatusUpdated event forces a re-read before the context is set again.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Application.Services.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Messages.MFA;
using BridaLia.Package.Interfaces;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Enums;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;

namespace LorbeRel.Application.Services.Mfa;

public sealed class MfaService :
    IAnalyticsContext,
    IMfaService,
    IOnUserChange,
    IEventHandler<MfaStatusUpdated>
{
    private readonly IMfaInformationProvider _provider;
    private readonly IEventFacade _eventFacade;
    private readonly IMfaUrlProvider _mfaUrlProvider;
    private readonly IBridaLiaContext _appContext;

    /// <summary>
    /// NotSet means nothing is cached, and GetMfaStatus treats it as a miss. So while the feature
    /// is off or the provider yields NotSet, every read goes back through RefreshMfaStatus.
    /// </summary>
    private MultiFactorAuthenticationStatus _cachedStatus = MultiFactorAuthenticationStatus.NotSet;
    private readonly AsyncLazy<bool> _isFeatureEnabled;

    public MfaService(
        IMfaInformationProvider provider,
        IEventFacade eventFacade,
        IFeatureConfigFacade featureConfigFacade,
        IMfaUrlProvider mfaUrlProvider,
        IBridaLiaContext appContext)
    {
        _provider = provider;
        _eventFacade = eventFacade;
        _mfaUrlProvider = mfaUrlProvider;
        _appContext = appContext;
        // The flag query runs once, on the first await, and its result is reused for the life of
        // this instance.
        _isFeatureEnabled = new AsyncLazy<bool>(() => featureConfigFacade.IsMFAEnabled());
    }

    public Task Set(IBridaLiaContext context)
    {
        return Task.CompletedTask;
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        await (user.IsLoggedIn() ? SetContext() : ResetContext());
    }

    public async Task Handle(MfaStatusUpdated notification, CancellationToken cancellationToken)
    {
        // Refreshing first is required because SetContext only re-reads when the cache is NotSet;
        // without it, a cached status would be reapplied unchanged.
        await RefreshMfaStatus();
        await SetContext();
    }

    public async Task RefreshMfaStatus()
    {
        var isFeatureEnabled = await _isFeatureEnabled;
        if (!isFeatureEnabled)
        {
            return;
        }

        var newStatus = (MultiFactorAuthenticationStatus)await _provider.GetMfaAuthenticationStatus();

        // An unchanged status publishes nothing, so listeners see only transitions, e.g. NotSet to
        // Enabled.
        if (newStatus == _cachedStatus)
        {
            return;
        }

        _cachedStatus = newStatus;
        await _eventFacade.PublishAsync(new MfaStatusChanged(newStatus));
    }

    public async Task<string?> GetMfaUrlOrDefault()
    {
        // With no known status, no URL is fetched and null is returned; a null URL from the
        // provider also yields null.
        return await GetMfaStatus() != MultiFactorAuthenticationStatus.NotSet
            ? (await _mfaUrlProvider.GetMfaUrl(MFADeepLinkType.GetMfaStatus))?.ToString()
            : null;
    }

    private async Task<MultiFactorAuthenticationStatus> GetMfaStatus()
    {
        if (_cachedStatus == MultiFactorAuthenticationStatus.NotSet)
        {
            await RefreshMfaStatus();
        }

        return _cachedStatus;
    }

    private async Task SetContext()
    {
        _appContext.UserPreferencesMfaEnabled(await GetMfaStatus() == MultiFactorAuthenticationStatus.Enabled);
    }

    private Task ResetContext()
    {
        // Clearing the cache makes the next logged-in user's first read go to the provider rather
        // than reuse the previous user's status.
        _cachedStatus = MultiFactorAuthenticationStatus.NotSet;
        _appContext.UnsetUserPreferencesMfaEnabled();
        return Task.CompletedTask;
    }
}
