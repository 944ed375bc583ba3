/*
 * Start needs demandsRequired and the caller's origin, and Stop needs the origin. Each also takes
 * optional flags that default to false, and each answers with a bool. IsStartPending and
 * SetPendingRestart are the only synchronous members. The category members share their signatures
 * with IWebProtectionCategoriesManager, including the useIgnoreList default, so an implementation
 * can forward those calls unchanged.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IWebProtectionManager
    {
        Task<bool> IsStarted();
        bool IsStartPending();
        Task<bool> Start(bool demandsRequired, ThreatProtectionFeatureCallerOrigin caller, bool pauseInProgress = false);
        Task<bool> Stop(ThreatProtectionFeatureCallerOrigin caller, bool pauseInProgress = false, bool skipSync = false);
        Task Restart(bool demandsRequired);
        Task Pause(TimeSpan duration);
        Task Resume(ThreatProtectionFeatureCallerOrigin caller);
        void SetPendingRestart();
        Task<ThreatCategory[]> GetCategories();
        Task ToggleCategory(int categoryId, bool enabled);
        Task TurnOnCategories();
        Task<bool> AreAllCategoriesEnabled(bool useIgnoreList = false);
    }
}
