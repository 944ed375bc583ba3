using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;

namespace LorbeRel.Application.ViewModels.Settings.General;

/// <summary>
/// The caution mark on the settings icon: the settings entry of the main menu
/// (SettingsOverviewViewModel) shows it on UpdateInfoBarVisibilityChanged.
/// </summary>
public class SettingsIcon : ISettingsIcon
{
    private readonly IEventFacade _eventFacade;

    public SettingsIcon(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public void Caution() => _eventFacade.PublishAndForget(new UpdateInfoBarVisibilityChanged(true));

    public void Clear() => _eventFacade.PublishAndForget(new UpdateInfoBarVisibilityChanged(false));
}
