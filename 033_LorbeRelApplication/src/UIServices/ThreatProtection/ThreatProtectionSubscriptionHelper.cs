/*
 * Reports a threat-protection-only subscription: the current user has the ThreatProtection service
 * available but not the Lorberel service.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using LorbeRel.Core.Interfaces.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using LorbeRel.Core.Models.Users.Contracts;

namespace LorbeRel.Application.UIServices.ThreatProtection
{
    public class ThreatProtectionSubscriptionHelper : IThreatProtectionSubscriptionHelper
    {
        private readonly ICurrentUser _currentUser;
        
        public ThreatProtectionSubscriptionHelper(ICurrentUser currentUser)
        {
            _currentUser = currentUser;
        }
        
        /// <summary>
        /// True when the user has threat protection but not the Lorberel service.
        /// </summary>
        public Task<bool> IsTPOnlySubscription()
        {
            // Computed synchronously from the current user and returned as an already completed
            // task, so awaiting it never yields.
            return Task.FromResult(_currentUser.ServiceIsAvailable(ServiceType.ThreatProtection) &&
                   !_currentUser.ServiceIsAvailable(ServiceType.Lorberel));
        }
    }
}
