/*
 * Turns a file activity event into a FileActivityDetected notification and publishes it through
 * the event facade. The activity type is copied into DetectionState and the name into FileName,
 * and HandleAsync completes once publishing completes.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Interfaces.ThreatProtection.MalwareDetection;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Application.Core.Services.ThreatProtection.FileProtection
{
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
}
