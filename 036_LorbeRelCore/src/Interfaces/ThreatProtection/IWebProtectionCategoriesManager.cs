/*
 * Every member is asynchronous. GetCategories returns an array and GetCategoryById a single
 * category, and AreAllCategoriesEnabled takes a useIgnoreList flag that is false unless passed.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IWebProtectionCategoriesManager
    {
        Task RefreshCategoriesAvailability();
        Task<ThreatCategory[]> GetCategories();
        Task<ThreatCategory> GetCategoryById(int categoryId);
        Task ToggleCategory(int categoryId, bool enabled);
        Task TurnOnCategories();
        Task<bool> AreAllCategoriesEnabled(bool useIgnoreList = false);
        Task<bool> AreAnyCategoriesEnabled();
    }
}
