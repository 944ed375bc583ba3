/*
 * Turns a FileActivityEvent into a FileActivityDetected notification and publishes it through the
 * event facade. The activity type becomes the detection state, and the event name becomes the file
 * name.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.ThreatProtection.FileProtection;

public class FileProtectionEventHandler : IFileProtectionEventHandler
{
    private readonly IEventFacade _eventFacade;
    
    public FileProtectionEventHandler(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public async Task HandleAsync(FileActivityEvent @event)
    {
        await _eventFacade.Publish(new FileActivityDetected
        {
            DetectionState = @event.FileActivityType,
            FileName = @event.Name
        });
    }
}
