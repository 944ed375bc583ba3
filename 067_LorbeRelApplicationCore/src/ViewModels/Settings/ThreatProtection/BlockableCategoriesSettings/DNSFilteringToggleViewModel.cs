/*
 * A toggle view model with no logic of its own; the shared toggle base class holds all its
 * behaviour.
 */
using LorbeRel.Application.Core.Services.CyberSec;
using LorbeRel.Core.Interfaces.Bus;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.BlockableCategoriesSettings
{
    public class DNSFilteringToggleViewModel : CyberSecSettingsToggleBase
    {
        /// <summary>
        /// Hands both dependencies unchanged to the base constructor and stores neither itself.
        /// </summary>
        public DNSFilteringToggleViewModel(
            ICyberSecManager cyberSecManager,
            IMessagingBus messagingBus) : base(cyberSecManager, messagingBus)
        {
        }
    }
}
