/*
 * Asynchronously supplies the names of the analytics categories to ignore.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings
{ 
    public interface IAnalyticsSettings
    {
        Task<IEnumerable<string>> GetAnalyticsIgnoredCategories();
    }
}
