/*
 * Backs the launch-at-startup toggle. Activation asks the startup manager whether auto start is
 * enabled. A change that passes the UI click check is logged, reported as a toggle analytics event
 * and applied with SetAutoStart. The displayed value comes from the startup manager, not from the
 * stored app settings.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Core.Interfaces.Settings;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Settings.General;

public class StartOnStartupViewModel : Screen
{
    private readonly IAppStartupManager _appStartupManager;
    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly ILogger<StartOnStartupViewModel> _logger;
    private bool _startOnStartup;

    public StartOnStartupViewModel(
        IAppStartupManager appStartupManager,
        IBridaLiaUiEvents uiEvents,
        ILogger<StartOnStartupViewModel> logger)
    {
        _appStartupManager = appStartupManager;
        _uiEvents = uiEvents;
        _logger = logger;
    }

    public bool StartOnStartup
    {
        get => _startOnStartup;
        set
        {
            if (_startOnStartup == value)
            {
                return;
            }

            _startOnStartup = value;
            OnStartOnStartupChanged();
            NotifyOfPropertyChange();
        }
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        LoadStartOnStartupFromSettings();
        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// NoInlining keeps this loader as its own call frame; OnStartOnStartupChanged passes its name
    /// to IsUiClick.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadStartOnStartupFromSettings()
    {
        StartOnStartup = _appStartupManager.IsAutoStartEnabled();
    }

    private void OnStartOnStartupChanged()
    {
        // A change the click check rejects updates only the toggle; SetAutoStart is not called, so
        // the startup manager keeps its state.
        if (!UserInteractionChecker.IsUiClick(nameof(LoadStartOnStartupFromSettings)))
        {
            return;
        }

        // The journey events use LaunchOnStartup names while the property is called
        // StartOnStartup, so search for both when tracing.
        _logger.LogUserJourneyEvent(StartOnStartup ? "LaunchOnStartupToggledOn" : "LaunchOnStartupToggledOff");
        _uiEvents.ItemClicked("general_settings",
            "launch_at_startup",
            global::FendaTo.Core.Enums.UIItemType.Toggle,
            StartOnStartup ? "on" : "off");
        _appStartupManager.SetAutoStart(StartOnStartup);
    }
}
