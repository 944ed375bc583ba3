/*
 * Start and Stop answer with a bool and take the caller's origin plus an optional pauseInProgress
 * flag that defaults to false. Pause takes a duration and Resume only the origin. The category
 * members here are asynchronous, unlike the synchronous ones of IFileProtectionCategoriesManager.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IFileProtectionManager
    {
        Task<bool> IsStarted();
        Task<bool> Start(ThreatProtectionFeatureCallerOrigin caller, bool pauseInProgress = false);
        Task<bool> Stop(ThreatProtectionFeatureCallerOrigin caller, bool pauseInProgress = false);
        Task Pause(TimeSpan duration);
        Task Resume(ThreatProtectionFeatureCallerOrigin caller);
        Task<List<ThreatCategory>> GetCategories();
        Task ToggleCategory(int categoryId, bool enabled);
        Task<bool> AreAllCategoriesEnabled();
    }
}
