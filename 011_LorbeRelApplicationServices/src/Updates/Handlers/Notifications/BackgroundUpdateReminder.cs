/*
 * After startup, publishes AppLaunchedAfterUpdate if the restart state provider reports that this
 * launch follows a successful update. It then clears that state so the notice is not sent again.
 */
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Interfaces.Updates.Models;
using LorbeRel.Core.Models.Updates;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.Services.Updates.Handlers.Notifications;

public class BackgroundUpdateReminder : IAfterStartup
{
    private readonly IRestartStateProvider _restartStateProvider;
    private readonly IEventFacade _eventFacade;

    public BackgroundUpdateReminder(IRestartStateProvider restartStateProvider, IEventFacade eventFacade)
    {
        _restartStateProvider = restartStateProvider;
        _eventFacade = eventFacade;

    }

    public Task OnAfterStartup()
    {
        return CheckState();
    }

    private async Task CheckState()
    {
        if (_restartStateProvider.State != RestartState.AfterSuccessfulUpdate)
        {
            return;
        }

        await _eventFacade.Publish(new AppLaunchedAfterUpdate());
        // Clear runs only after the publish completes; if Publish throws, the state stays set.
        _restartStateProvider.Clear();
    }
}
