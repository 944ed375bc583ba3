/*
 * Backs the launch-minimized-to-tray toggle. Activation copies StartMinimized from the settings
 * store's cached values. A change that passes the UI click check is logged, reported as a toggle
 * analytics event and written back through SetStartMinimized. The click check is given
 * OnActivateAsync's name rather than the name of a separate loader method.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Core.Models.Settings;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Settings.General;

public class StartMinimizedViewModel : Screen
{
    private readonly IAppSettingsStore _options;
    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly ILogger<StartMinimizedViewModel> _logger;
    private bool _startMinimized;

    public StartMinimizedViewModel(IAppSettingsStore options, IBridaLiaUiEvents uiEvents, ILogger<StartMinimizedViewModel> logger)
    {
        _options = options;
        _uiEvents = uiEvents;
        _logger = logger;
    }

    public bool StartMinimized
    {
        get => _startMinimized;
        set
        {
            if (_startMinimized == value)
            {
                return;
            }

            _startMinimized = value;
            // The change handler runs before NotifyOfPropertyChange, so when the click check
            // passes, the store is updated before bindings are told.
            OnStartMinimizedChanged();
            NotifyOfPropertyChange();
        }
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        StartMinimized = _options.Cached.StartMinimized;
        return base.OnActivateAsync(cancellationToken);
    }

    private void OnStartMinimizedChanged()
    {
        if (!UserInteractionChecker.IsUiClick(nameof(OnActivateAsync)))
        {
            return;
        }

        _logger.LogUserJourneyEvent(StartMinimized ? "StartMinimizedToggledOn" : "StartMinimizedToggledOff");
        _uiEvents.ItemClicked("general_settings",
            "launch_minimized_to_tray",
            global::FendaTo.Core.Enums.UIItemType.Toggle,
            StartMinimized ? "on" : "off");
        // Persists the value just set on the property; a change the click check rejects never
        // reaches the store.
        _options.SetStartMinimized(StartMinimized);
    }
}
