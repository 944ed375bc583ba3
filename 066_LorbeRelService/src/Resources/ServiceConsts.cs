/*
 * Exposes the crash reporting API key, read once from the shared constant resources when the type
 * initializes.
 */
using ConstResources = LorbeRel.Resources.Properties.ConstResources;

namespace LorbeRel.Service.Resources
{
    public static class ServiceConsts
    {
        public static readonly string CrashReportingApiKey = ConstResources.CrashReportingApiKey;
    }
}
