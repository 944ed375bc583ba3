using ThreatProtection.Contracts.WebProtection;

namespace ThreatProtectionService.Core.Extensions;

public static class ManglerCategoryExtensions
{
    /// <summary>
    /// The library's category name as a ManglerCategory (case-insensitive), or null for a category
    /// the service does not count.
    /// </summary>
    public static ManglerCategory? ToManglerCategory(this string category) =>
        Enum.TryParse<ManglerCategory>(category, ignoreCase: true, out var result) ? result : null;
}
