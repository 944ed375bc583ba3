/*
 * Backs a settings toggle for sending anonymous data. The stored permission is loaded once at
 * construction. After that, each change to CanSendData is handled by the view model's own
 * PropertyChanged handler, which publishes a toggled-on or toggled-off event and saves the new
 * value through the permission controller.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Settings.General;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Settings;

public class AnonymousDataControlViewModel : Screen
{
    private readonly IUserDataPermissionController _userDataPermissionController;
    private readonly IEventFacade _eventFacade;
    private bool _canSendData;

    public AnonymousDataControlViewModel(IUserDataPermissionController userDataPermissionController,
        IEventFacade eventFacade)
    {
        _userDataPermissionController = userDataPermissionController;
        _eventFacade = eventFacade;
        // The initial value is assigned before the handler is attached on the next line, so
        // loading the stored setting neither publishes an event nor writes the value back.
        CanSendData = _userDataPermissionController.GetUserCanSendAnonymousData();
        PropertyChanged += OnPropertyChanged;
    }

    public bool CanSendData
    {
        get => _canSendData;
        set
        {
            // Setting the value it already holds raises no notification, so repeating a value
            // causes no event and no save.
            if (_canSendData == value)
            {
                return;
            }

            _canSendData = value;
            NotifyOfPropertyChange(nameof(CanSendData));
        }
    }

    private async Task SetSendAnalytics(bool canSend)
    {
        await _userDataPermissionController.SetUserCanSendAnalytics(canSend);
    }

    /// <summary>
    /// The toggled-on/off event reflects the new value of CanSendData. Both
    /// the publish and the save are fire-and-forget, so their order is not guaranteed.
    /// </summary>
    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(CanSendData))
        {
            if (CanSendData)
            {
                _eventFacade.Publish(new SendStatisticsToggledOn()).SafeIgnore();
            }
            else
            {
                _eventFacade.Publish(new SendStatisticsToggledOff()).SafeIgnore();
            }
            // The value saved is the one just set. For example, unticking the box publishes
            // SendStatisticsToggledOff and then passes false here.
            SetSendAnalytics(CanSendData).SafeIgnore();
        }
    }
}
