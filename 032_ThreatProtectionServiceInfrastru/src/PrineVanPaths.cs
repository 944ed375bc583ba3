/*
 * Builds the product's folder paths under the common application data directory. Each property is
 * recomputed on every read, e.g. WebProtectionPath becomes
 * <CommonAppData>\PrineVan\ng-data\web_protection.
 */
using ThreatProtectionService.Core.Common;

namespace ThreatProtectionService.Infrastructure;

public static class PrineVanPaths
{
    private const string PrineVanFolderName = "PrineVan";
    private const string NgDataFolderName = "ng-data";
    private const string QuarantineFolderName = "quarantine";
    private const string WebProtectionFolderName = "web_protection";

    public static string DataPath => Path.Combine(ApplicationPaths.CommonAppData, PrineVanFolderName);

    public static string DatabasePath => Path.Combine(DataPath, NgDataFolderName);

    public static string QuarantinePath => Path.Combine(DataPath, QuarantineFolderName);

    /// <summary>
    /// Nested under DatabasePath, not directly under DataPath.
    /// </summary>
    public static string WebProtectionPath => Path.Combine(DatabasePath, WebProtectionFolderName);
}
