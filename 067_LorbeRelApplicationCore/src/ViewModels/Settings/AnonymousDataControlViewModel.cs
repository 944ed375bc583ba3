/*
 * Exposes one bindable toggle for sending anonymous data: each get reads the permission from the
 * controller, and each set writes it back through the controller.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.Analytics;

namespace LorbeRel.Application.Core.ViewModels.Settings;

public class AnonymousDataControlViewModel : Screen
{
    private readonly IUserDataPermissionController _userDataPermissionController;

    public AnonymousDataControlViewModel(IUserDataPermissionController userDataPermissionController) =>
        _userDataPermissionController = userDataPermissionController;

    public bool CanSendData
    {
        get => _userDataPermissionController.GetUserCanSendAnonymousData();
        set => SetSendAnalytics(value);
    }

    private async Task SetSendAnalytics(bool canSend)
    {
        await _userDataPermissionController.SetUserCanSendAnalytics(canSend);
        // This is raised only after the save has finished, so a binding that re-reads CanSendData
        // gets the value the controller now holds.
        NotifyOfPropertyChange(nameof(CanSendData));
    }
}
