/*
 * Backs the connection-status notifications toggle. Activation copies ShowNotifications from the
 * app settings, and each later change of the property may log the toggle, send an analytics event
 * and save the new value. All three happen only when the UI click check, given the loader's name,
 * passes. A change the check rejects is shown but not saved.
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
using LorbeRel.Core.Models.Settings;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Settings.General;

public class NotifyOnConnectionViewModel : Screen
{
    private readonly IAppSettingsManager _settings;
    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly ILogger<NotifyOnConnectionViewModel> _logger;
    private bool _showNotifications;

    public NotifyOnConnectionViewModel(IAppSettingsManager settings, IBridaLiaUiEvents uiEvents, ILogger<NotifyOnConnectionViewModel> logger)
    {
        _settings = settings;
        _uiEvents = uiEvents;
        _logger = logger;
    }

    public bool ShowNotifications
    {
        get => _showNotifications;
        set
        {
            if (_showNotifications == value)
            {
                return;
            }

            _showNotifications = value;
            OnShowNotificationsChanged();
            NotifyOfPropertyChange();
        }
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        LoadShowNotificationsFromSettings();
        return base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// NoInlining keeps this loader as its own call frame; OnShowNotificationsChanged passes its
    /// name to IsUiClick.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LoadShowNotificationsFromSettings()
    {
        ShowNotifications = _settings.Get().ShowNotifications;
    }

    private void OnShowNotificationsChanged()
    {
        if (!UserInteractionChecker.IsUiClick(nameof(LoadShowNotificationsFromSettings)))
        {
            return;
        }

        _logger.LogUserJourneyEvent(ShowNotifications ? "ShowNotificationsToggledOn" : "ShowNotificationsToggledOff");
        _uiEvents.ItemClicked("general_settings",
            "connection_status_notifications",
            global::FendaTo.Core.Enums.UIItemType.Toggle,
            ShowNotifications ? "on" : "off");
        // The callback sets only ShowNotifications on the SettingsDto it is given, using the value
        // the property holds at that moment.
        _settings.Save((SettingsDto s) =>
        {
            s.ShowNotifications = ShowNotifications;
        });
    }
}
