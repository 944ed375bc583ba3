/*
 * Backs the support-center tab and reports tab clicks and screen shows as UI events under "help".
 * Opening the support center reads a link from remote configuration, turns it into a trust-pass
 * URL and opens it in the browser. Running diagnostics records the events and starts the
 * diagnostics launcher. Activation logs a library's memory use, then awaits process diagnostic
 * monitoring before it reports the screen as shown and finishes base activation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;
using BrareVan.UI.Aurora.Controls;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.CurrentProcessMonitoring;
using LorbeRel.Resources;
using Melranex.UI.Controls.Controls;
using LorbeRel.Core.Interfaces.Application;
using FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces.TrustPass;

namespace LorbeRel.Application.ViewModels.SupportCenter;

public sealed class SupportCenterViewModel : Screen, IIconState, ITooltip, ITabClickAware
{
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    /// <summary>
    /// Name recorded as the user-journey event each time diagnostics are run.
    /// </summary>
    private const string RunDiagnosticsUserJourneyEventName = "SupportCenterDiagnosticsClicked";
    private readonly IDiagnosticsLauncher _diagnosticsLauncher;
    private readonly ILogger<SupportCenterViewModel> _logger;
    private readonly IBridaLiaUiEvents _appUiEvents;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly IProcessDiagnosticLogger _processDiagnosticLogger;

    public SupportCenterViewModel(
        ICommandFactory commandFactory,
        IBrowser browser,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IDiagnosticsLauncher diagnosticsLauncher,
        ILogger<SupportCenterViewModel> logger,
        IProcessDiagnosticLogger processDiagnosticLogger,
        IBridaLiaUiEvents appUiEvents,
        ITrustPassUrlProvider trustPassUrlProvider)
    {
        _browser = browser;
        _remoteConfig = remoteConfig;
        _diagnosticsLauncher = diagnosticsLauncher;
        _logger = logger;
        _processDiagnosticLogger = processDiagnosticLogger;
        _appUiEvents = appUiEvents;
        _trustPassUrlProvider = trustPassUrlProvider;
        // Both commands come from the factory under these names; RunDiagnostics finishes
        // synchronously and returns a completed task.
        RunDiagnosticsCommand = commandFactory.Create("RunDiagnosticsCommand", RunDiagnostics);
        OpenSupportCenterCommand = commandFactory.Create("OpenSupportCenterCommand", OpenSupportCenter);
    }

    /// <summary>
    /// Looked up on each read rather than cached.
    /// </summary>
    public string TooltipText => TranslationKeys.SupportCenterTabTitle.GetEnumValue();

    public IAsyncRelayCommand OpenSupportCenterCommand { get; }

    public IRelayCommand RunDiagnosticsCommand { get; }

    /// <summary>
    /// One icon instance, with its active and inactive variants, is kept for the whole lifetime of
    /// the view model.
    /// </summary>
    public Icon Icon { get; } = new()
    {
        Type = Melranex.UI.Controls.Controls.Icons.IconTypes.UserSupport,
        Active = BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.supportCenterActive,
        Inactive = BrareVan.UI.Aurora.Controls.Controls.Icons.IconTypes.supportCenterInactive
    };

    public Task OnTabClicked(CancellationToken cancellationToken)
    {
        // Only reports the click; no other work follows, so a task that is already complete is
        // returned.
        _appUiEvents.ItemClicked(string.Empty, "help", UIItemType.TabBar, string.Empty);
        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Memory used by libvinis library: {memory}", PdpLibraryResourceUsageProvider.GetMemoryUsage());
        // The steps are awaited in order, so the shown event and base activation wait until
        // monitoring completes; ConfigureAwait(true) resumes on the captured synchronization
        // context.
        await _processDiagnosticLogger.MonitorDiagnostics(cancellationToken).ConfigureAwait(true);
        _appUiEvents.ItemShown(string.Empty, "help", UIItemType.Screen, string.Empty);
        await base.OnActivateAsync(cancellationToken).ConfigureAwait(true);
    }

    private async Task OpenSupportCenter(CancellationToken ct)
    {
        _appUiEvents.ItemClicked("help", "support_center", UIItemType.ListItem, string.Empty);
        // CurrentValue is read on every click, so a changed remote link takes effect without
        // rebuilding the view model.
        var trimmedUrl = _remoteConfig.CurrentValue.LorbeRelSupportCenterMelranexAccount;

        // A null or empty link only logs a warning; no browser opens and no error reaches the
        // command.
        if (!string.IsNullOrEmpty(trimmedUrl))
        {
            var url = await _trustPassUrlProvider.GetUrlWithTrustPass(trimmedUrl);

            await _browser.Open(url.ToString());
        }
        else
        {
            _logger.LogWarning("Support Center link is not retrieved from remote config");
        }
    }

    private Task RunDiagnostics(CancellationToken ct)
    {
        _appUiEvents.ItemClicked("help", "run_diagnostics", UIItemType.TabBar, string.Empty);
        _logger.LogUserJourneyEvent(RunDiagnosticsUserJourneyEventName);
        // Start is called synchronously, and the command completes as soon as it returns.
        _diagnosticsLauncher.Start();
        return Task.CompletedTask;
    }
}
