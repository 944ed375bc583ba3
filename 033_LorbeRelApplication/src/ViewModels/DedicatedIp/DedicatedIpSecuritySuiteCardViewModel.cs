/*
 * Backs a product-hub card for dedicated IP. Initialize, activate and user-change hooks refresh
 * ViewState.Available from the current user's VPN availability, and activation also picks a
 * subtitle from whether any dedicated IP server is assigned. A click resolves a localized
 * dashboard URL from remote config and passes it through the TrustPass URL provider. It then
 * reports the click with a setup or manage label and opens the result in the browser.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.Options.Localized;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.Commands;
using LorbeRel.Application.ViewModels;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Application;
using FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.TrustPass;
using Caliburn.Micro;
using ServiceType = LorbeRel.Core.Models.Users.Contracts.ServiceType;

namespace LorbeRel.Application.ViewModels.DedicatedIp;

public class DedicatedIpSecuritySuiteCardViewModel : Screen, IInitializeAware, IActivateAware, IZoneState<SecuritySuiteZoneViewState>, IOnUserChange
{
    private readonly ICurrentUser _user;
    private readonly IOptionsMonitor<AppSettings> _appSettings;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IBrowser _browser;
    private readonly ILogger<DedicatedIpSecuritySuiteCardViewModel> _logger;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly IBridaLiaUiEvents _events;
    /// <summary>
    /// Starts as null! and is always assigned in the constructor.
    /// </summary>
    private IAsyncRelayCommand _onClickCommand = null!;
    /// <summary>
    /// Shows the assigned-server text until the first activation sets the real subtitle.
    /// </summary>
    private TranslationKeys _subtitle = TranslationKeys.dedicated_ip_product_hub_card_subtitle_assigned_server;
    public SecuritySuiteZoneViewState ViewState { get; } = new();

    public IAsyncRelayCommand OnClickCommand
    {
        get => _onClickCommand;
        // The protected setter lets a subclass swap the command. The notification makes bound
        // controls pick up the new one.
        protected set
        {
            if (Equals(_onClickCommand, value))
            {
                return;
            }

            _onClickCommand = value;
            NotifyOfPropertyChange(nameof(OnClickCommand));
        }
    }

    public TranslationKeys Subtitle
    {
        get => _subtitle;
        private set
        {
            if (_subtitle == value)
            {
                return;
            }
            _subtitle = value;
            NotifyOfPropertyChange(nameof(Subtitle));
        }
    }

    /// <summary>
    /// Read fresh from the current user each time. A server assigned after activation changes the
    /// click label at once, but changes the subtitle only on the next activation.
    /// </summary>
    private bool IsServerAssigned => _user.DedicatedIpServers.Length > 0;

    public DedicatedIpSecuritySuiteCardViewModel(
        ICurrentUser user,
        IOptionsMonitor<AppSettings> appSettings,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IBrowser browser,
        IBridaLiaUiEvents events,
        ILogger<DedicatedIpSecuritySuiteCardViewModel> logger,
        ITrustPassUrlProvider trustPassUrlProvider)
    {
        _user = user;
        _appSettings = appSettings;
        _remoteConfig = remoteConfig;
        _browser = browser;
        _events = events;
        _logger = logger;
        _trustPassUrlProvider = trustPassUrlProvider;
        // Built directly rather than through the command factory the other view models use.
        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    public Task OnInitialize(CancellationToken ct)
    {
        ViewState.Available = _user.ServiceIsAvailable(ServiceType.Vpn);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Uses the passed user only for the login check and reads availability from the injected
    /// current user. A logout leaves ViewState as it was, and the subtitle is not refreshed here.
    /// </summary>
    public Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        if (!user.IsLoggedIn())
        {
            return Task.CompletedTask;
        }

        ViewState.Available = _user.ServiceIsAvailable(ServiceType.Vpn);
        return Task.CompletedTask;
    }

    public Task OnActivate(CancellationToken ct)
    {
        // Availability is refreshed before SetSubtitle, because SetSubtitle reads it.
        ViewState.Available = _user.ServiceIsAvailable(ServiceType.Vpn);
        SetSubtitle();
        return Task.CompletedTask;
    }

    private void SetSubtitle()
    {
        // When the service is unavailable, the previous subtitle stays in place.
        if (!ViewState.Available)
        {
            return;
        }

        Subtitle = IsServerAssigned
            ? TranslationKeys.dedicated_ip_product_hub_card_subtitle_assigned_server
            : TranslationKeys.dedicated_ip_product_hub_card_subtitle_no_assigned_server;
    }

    private async Task OnClick()
    {
        var language = _appSettings.CurrentValue.LocalizationCulture;
        // Picks the remote-config URL text for the current culture. If there is none, the code
        // logs a warning and returns without sending an event or opening anything.
        string? url = new LocalizedJsonString(_remoteConfig.CurrentValue.LorbeRelDedicatedIpDashboardUrl).GetValue(language);
        if (url == null)
        {
            _logger.LogWarning("URL for dedicated IP dashboard was null");
            return;
        }
        var trustPassUrl = await _trustPassUrlProvider.GetUrlWithTrustPass(url);

        // Example: a user with no dedicated IP servers is reported as finish_setup; a user with at
        // least one is reported as manage_feature.
        var sku = IsServerAssigned
            ? "manage_feature"
            : "finish_setup";

        // The click event is sent before the browser opens, so it is recorded even if opening
        // fails.
        _events.ItemClicked("product_hub", "dip", UIItemType.Button, sku);
        await _browser.Open(trustPassUrl.ToString());
    }
}
