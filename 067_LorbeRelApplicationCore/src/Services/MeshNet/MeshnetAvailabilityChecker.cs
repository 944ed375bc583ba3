/*
 * Decides whether Meshnet and its file sharing can be offered, by combining remote feature flags
 * with the services on the current user's account. IsAvailable checks deprecation first and
 * publishes a one-time request for the deprecation screen. It then requires the Meshnet flag plus
 * both the Vpn and Meshnet services. ShouldMeshnetBeShown runs the same checks synchronously but
 * never consults deprecation. The _showMeshnetDeprecatedScreenPublished flag persists between
 * calls, so the screen message goes out once per deprecated stretch and is re-armed when
 * deprecation clears.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Users.Contracts;

namespace LorbeRel.Application.Core.Services.MeshNet
{
    public class MeshnetAvailabilityChecker : IMeshnetAvailabilityChecker
    {
        private readonly IMeshnetFeatureConfig _featureConfig;
        private readonly ISharedFeatureConfig _sharedFeatureConfig;
        private readonly IFeatureConfigFacade _vpnFeatureConfig;
        private readonly IEventFacade _eventFacade;
        private readonly CurrentUser _currentUser;
        /// <summary>
        /// Set once the deprecation screen message has been published, and cleared by any check
        /// that finds Meshnet not deprecated.
        /// </summary>
        private bool _showMeshnetDeprecatedScreenPublished;

        public MeshnetAvailabilityChecker(IMeshnetFeatureConfig featureConfig, IEventFacade eventFacade,
            CurrentUser currentUser, ISharedFeatureConfig sharedFeatureConfig,
            IFeatureConfigFacade vpnFeatureConfig)
        {
            _featureConfig = featureConfig;
            _eventFacade = eventFacade;
            _currentUser = currentUser;
            _sharedFeatureConfig = sharedFeatureConfig;
            _vpnFeatureConfig = vpnFeatureConfig;
        }

        public async Task<bool> IsAvailable()
        {
            bool isMeshnetDeprecated = await IsMeshnetDeprecated();

            // Runs before the short-circuiting return below, so the deprecation screen is
            // requested whatever the flag and service checks would say.
            await PublishMeshnetDeprecatedScreenMessageIfNeeded(isMeshnetDeprecated);

            // The && chain stops at the first false: when Meshnet is deprecated, neither the
            // feature flag nor the user's services are queried.
            return !isMeshnetDeprecated &&
                   await IsMeshnetFcEnabled() &&
                   IsVpnServiceEnabled() &&
                   IsMeshnetServiceEnabled();
        }

        public bool ShouldMeshnetBeShown()
        {
            // Blocks the caller until the async flag lookup finishes. Because deprecation is
            // skipped here, this can return true while IsAvailable returns false.
            return Task.Run(IsMeshnetFcEnabled).GetAwaiter().GetResult() &&
                   IsVpnServiceEnabled() &&
                   IsMeshnetServiceEnabled();
        }

        /// <summary>
        /// File sharing is offered where Meshnet is and its own feature flag is on.
        /// </summary>
        public bool IsFileSharingAvailable()
        {
            return ShouldMeshnetBeShown() &&
                   Task.Run(() => _featureConfig.IsFileSharingEnabled()).GetAwaiter().GetResult();
        }

        public async Task<bool> IsMeshnetDeprecated()
        {
            // Either deprecation flag is enough; the app-wide one is only awaited when the Meshnet
            // one is false.
            return await _featureConfig.IsDeprecated() ||
                   await _vpnFeatureConfig.IsAppDeprecated();
        }

        private async Task<bool> IsMeshnetFcEnabled()
        {
            return await _featureConfig.IsEnabled();
        }

        private bool IsVpnServiceEnabled()
        {
            return _currentUser.User().ServiceIsAvailable(ServiceType.Vpn);
        }

        private bool IsMeshnetServiceEnabled()
        {
            return _currentUser.User().ServiceIsAvailable(ServiceType.Meshnet);
        }

        private async Task PublishMeshnetDeprecatedScreenMessageIfNeeded(bool isMeshnetDeprecated)
        {
            // Trace: deprecated, deprecated, not deprecated, deprecated publishes on the first
            // call, skips the second, resets on the third and publishes again on the fourth.
            if (!isMeshnetDeprecated)
            {
                _showMeshnetDeprecatedScreenPublished = false;
                return;
            }

            if (_showMeshnetDeprecatedScreenPublished)
            {
                return;
            }

            // The flag is set before awaiting the publish, so a call reaching the check above
            // while the publish is pending returns without sending a second message.
            _showMeshnetDeprecatedScreenPublished = true;
            await _eventFacade.PublishOnBackgroundThreadAsync(new ShowMeshnetDeprecatedScreenMessage());
        }
    }
}
