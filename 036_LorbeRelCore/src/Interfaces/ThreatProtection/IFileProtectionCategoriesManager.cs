/*
 * Mixes synchronous members (the all-enabled check, creation and listing) with asynchronous
 * toggles; GetCategories returns a mutable List, unlike the array from
 * IWebProtectionCategoriesManager.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IFileProtectionCategoriesManager
    {
        bool AreAllCategoriesEnabled();
        void CreateCategories();
        List<ThreatCategory> GetCategories();
        Task ToggleDeepScan(bool enable);
        Task ToggleCategory(int categoryId, bool enabled);
    }
}
