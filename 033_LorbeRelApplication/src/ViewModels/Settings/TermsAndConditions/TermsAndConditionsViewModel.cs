/*
 * Backs the terms and conditions settings screen with three commands that open the terms of
 * service, the auto-renewal terms and the privacy policy in the browser. Each command writes its
 * own user journey log entry and then reads the localized URL from the current remote config
 * value. A shared helper opens that URL, or logs an error naming the document when no URL is
 * configured. The screen also exposes an injected app version view model for display alongside the
 * links.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.Options.Localized;
using LorbeRel.Application.Commands;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.ViewModels.Settings.TermsAndConditions;

public sealed class TermsAndConditionsViewModel : Screen
{
    /// <summary>
    /// User journey event names, one for each document command.
    /// </summary>
    private const string ReadTermsOfServiceUserJourneyEventName = "ReadTermsOfServiceClicked";
    private const string ReadAutoRenewalTermsUserJourneyEventName = "ReadAutoRenewalTermsClicked";
    private const string ReadPrivacyPolicyUserJourneyEventName = "ReadPrivacyPolicyClicked";
    private readonly ILogger<TermsAndConditionsViewModel> _logger;
    /// <summary>
    /// Read through CurrentValue at click time, so URL changes in remote config apply to the next
    /// click.
    /// </summary>
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly IBrowser _browser;

    public TranslationKeys Title => TranslationKeys.SettingsTermsAndConditions;

    public TermsAndConditionsViewModel(ILogger<TermsAndConditionsViewModel> logger,
        ICommandFactory commandFactory,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IBrowser browser,
        AppVersionViewModel appVersionViewModel)
    {
        _logger = logger;
        _browser = browser;
        _remoteConfig = remoteConfig;

        AppVersionViewModel = appVersionViewModel;

        // Each command is registered with the factory under its own property name.
        ReadTermsOfServiceCommand = commandFactory.Create(nameof(ReadTermsOfServiceCommand), ReadTermsOfService);
        ReadAutoRenewalTermsCommand = commandFactory.Create(nameof(ReadAutoRenewalTermsCommand), ReadAutoRenewalTerms);
        ReadPrivacyPolicyCommand = commandFactory.Create(nameof(ReadPrivacyPolicyCommand), ReadPrivacyPolicy);
    }

    public AppVersionViewModel AppVersionViewModel { get; }

    public IAsyncRelayCommand ReadTermsOfServiceCommand { get; }

    public IAsyncRelayCommand ReadAutoRenewalTermsCommand { get; }

    public IAsyncRelayCommand ReadPrivacyPolicyCommand { get; }

    private async Task ReadTermsOfService(CancellationToken cancellationToken)
    {
        _logger.LogUserJourneyEvent(ReadTermsOfServiceUserJourneyEventName);
        // The second argument only names the document in the error log when no URL is found.
        await OpenUrl(_remoteConfig.CurrentValue.SettingsTermsOfServiceUrlLocalized.GetCurrent(), "Terms of Service");
    }

    private async Task ReadAutoRenewalTerms(CancellationToken cancellationToken)
    {
        _logger.LogUserJourneyEvent(ReadAutoRenewalTermsUserJourneyEventName);
        await OpenUrl(_remoteConfig.CurrentValue.SettingsAutoRenewalTermsUrlLocalized.GetCurrent(), "Auto-renewal Terms");
    }

    private async Task ReadPrivacyPolicy(CancellationToken cancellationToken)
    {
        _logger.LogUserJourneyEvent(ReadPrivacyPolicyUserJourneyEventName);
        await OpenUrl(_remoteConfig.CurrentValue.SettingsPrivacyPolicyUrlLocalized.GetCurrent(), "Privacy Policy");
    }

    /// <summary>
    /// A null URL is logged as an error and nothing is opened. A non-null URL is passed to the
    /// browser unchanged.
    /// </summary>
    private async Task OpenUrl(string? url, string urlTypeForLogging)
    {
        if (url is null)
        {
            _logger.LogError("Failed to retrieve {urlTypeForLogging} URL from RemoteConfig, nothing to show!", urlTypeForLogging);
            return;
        }

        await _browser.Open(url);
    }

    /// <summary>
    /// The translated title followed by a period.
    /// </summary>
    public override string ToString() => $"{Title.GetEnumValue()}.";
}
