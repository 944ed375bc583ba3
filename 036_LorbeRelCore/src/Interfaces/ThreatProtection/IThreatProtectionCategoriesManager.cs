/*
 * Reads threat categories, enables or disables one by id, initiates the categories, and sets the
 * analytics context, all asynchronously.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Core.Interfaces.ThreatProtection
{
    public interface IThreatProtectionCategoriesManager
    {
        Task<ThreatCategory[]> GetThreatCategoriesAsync();
        Task SetAllowedCategory(int categoryId, bool enabled);
        Task InitiateCategories();
        Task SetAnalyticsContext();
        }
}
