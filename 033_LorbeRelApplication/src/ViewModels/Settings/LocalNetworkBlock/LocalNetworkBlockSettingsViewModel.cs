/*
 * Holds the local network block switch for the settings screen. On activation the switch is loaded
 * from the settings manager. A toggle publishes an on or off event, then saves the value.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Settings;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.Settings.LocalNetworkBlock;

public class LocalNetworkBlockSettingsViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private readonly ILocalNetworkBlockSettingsManager _settings;
    private bool _isLocalNetworkBlocked;

    public LocalNetworkBlockSettingsViewModel(
        ILocalNetworkBlockSettingsManager settings,
        IEventFacade eventFacade)
    {
        _settings = settings;
        _eventFacade = eventFacade;
    }

    public bool IsLocalNetworkBlocked
    {
        get => _isLocalNetworkBlocked;
        set
        {
            if (_isLocalNetworkBlocked == value)
            {
                return;
            }

            _isLocalNetworkBlocked = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Base activation runs first, and then the stored status is read. The setter's equality check
    /// means a status that is unchanged raises no notice.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        IsLocalNetworkBlocked = _settings.GetLocalNetworkBlockStatus();
    }

    /// <summary>
    /// The current value of IsLocalNetworkBlocked is taken as the requested state, so it must
    /// already hold the new value when this is called. The event is published before the save is
    /// tried.
    /// </summary>
    public async Task ToggleLocalNetworkBlock()
    {
        if (IsLocalNetworkBlocked)
        {
            _eventFacade.PublishAndForget(new LocalNetworkBlockToggledOn());
        }
        else
        {
            _eventFacade.PublishAndForget(new LocalNetworkBlockToggledOff());
        }

        try
        {
            await _settings.SetLocalNetworkBlock(IsLocalNetworkBlocked);
        }
        catch (LorbeRelCoreException)
        {
            // A failed save flips the switch back to its previous state, but the event published
            // above stays sent. Exceptions of any other type are not caught here.
            IsLocalNetworkBlocked = !IsLocalNetworkBlocked;
        }
    }
}
