/*
 * Turns a request to update the app into a CheckForUpdates event published through the event
 * facade. The channel is either the Channel1 constant or an empty string, and UpdateHandler logs a
 * channel only when it is non-empty.
 */
using LorbeRel.Core.Common;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Updates;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.Services.Updates;

public class AppUpdateChecker : IAppUpdateChecker
{
    private readonly IEventFacade _eventFacade;

    public AppUpdateChecker(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public async Task UpdateApplicationWithChannel1()
    {
        await StartUpdate(UpdateChannelConsts.Channel1);
    }

    public async Task UpdateApplication()
    {
        await StartUpdate(string.Empty);
    }

    private async Task StartUpdate(string channel)
    {
        await _eventFacade.Publish(new CheckForUpdates(channel));
    }
}
