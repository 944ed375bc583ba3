/*
 * Scores file protection using the threat protection availability check and the file protection
 * manager. It lets the score screen start or stop protection, passing SecurityScore as the caller
 * origin. Both turn methods publish FeatureScoreChanged without awaiting it. State-change events
 * go to the UI and also trigger a recalculation, while availability changes only trigger a
 * recalculation.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.SecurityScore;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Shared;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.Services.SecurityScore
{
    public class FileProtectionSecurityFeature : IFileProtectionSecurityFeature, BrareVan.Communication.InProcess.IEventHandler<FileProtectionStateChanged>, BrareVan.Communication.InProcess.IEventHandler<ThreatProtectionAvailabilityChanged>
    {
        private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailability;
        private readonly IFileProtectionManager _fileProtectionManager;
        private readonly IEventFacade _eventFacade;

        public FileProtectionSecurityFeature(IThreatProtectionAvailabilityCheck threatProtectionAvailability,
            IFileProtectionManager fileProtectionManager, IEventFacade eventFacade)
        {
            _threatProtectionAvailability = threatProtectionAvailability;
            _fileProtectionManager = fileProtectionManager;
            _eventFacade = eventFacade;
        }

        public int Weight => 3;

        public async Task Handle(FileProtectionStateChanged message, CancellationToken token)
        {
            // Three states are dropped here: an unsupported device filter, an incompatible filter
            // and missing permission. Neither the score nor the UI hears about them.
            if (message.State == ThreatProtectionFeatureState.NotSupportedDeviceFilter ||
                message.State == ThreatProtectionFeatureState.IncompatibleFilter ||
                message.State == ThreatProtectionFeatureState.PermissionNotGranted) return;

            await _eventFacade.Publish(new FeatureScoreChanged(), token);
            await _eventFacade.PublishOnUIThreadAsync(new FileProtectionStateHaveChanged { State = message.State });
        }

        public Task Handle(ThreatProtectionAvailabilityChanged message, CancellationToken token)
        {
            // The publish task is returned directly, so the caller's await covers sending the
            // recalculation trigger.
            return _eventFacade.Publish(new FeatureScoreChanged());
        }

        public async Task<bool> IsAvailable()
        {
            return await _threatProtectionAvailability.IsAvailable();
        }

        public async Task<bool> IsEnabled()
        {
            return await _fileProtectionManager.IsStarted();
        }

        public async Task<bool> TurnOn()
        {
            await _fileProtectionManager.Start(ThreatProtectionFeatureCallerOrigin.SecurityScore);
            _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
            // This reports the manager's started flag after Start returns, so a start that did not
            // take effect returns false.
            return await IsEnabled();
        }

        public async Task TurnOff()
        {
            await _fileProtectionManager.Stop(ThreatProtectionFeatureCallerOrigin.SecurityScore);
            _eventFacade.Publish(new FeatureScoreChanged()).SafeIgnore();
        }
    }
}
