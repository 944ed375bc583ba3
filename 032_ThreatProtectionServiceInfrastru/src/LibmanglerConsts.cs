/*
 * Holds the database file name "data.db" as a shared constant.
 */
namespace ThreatProtectionService.Infrastructure
{
    public static class LibmanglerConsts
    {
        public const string DataDbName = "data.db";
    }
}
