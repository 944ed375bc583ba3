/*
 * Two synchronous predicates, one over a state and one over a caller origin, plus two asynchronous
 * calls keyed by the caller origin: one answers a bool, the other only completes.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionFeatureManagerHelper
    {
        bool IsPendingState(ThreatProtectionFeatureState state);
        bool IsCallerUserIntent(ThreatProtectionFeatureCallerOrigin caller);
        Task<bool> IsUserUnsubscribed(ThreatProtectionFeatureCallerOrigin caller);
        Task ShowTpUnsubscribedNotification(ThreatProtectionFeatureCallerOrigin caller);
    }
}
