/*
 * Filter states passed to the native user-filter calls, numbered from 1 rather than 0.
 */
namespace ThreatProtection.Wrapper.Contracts.UrlMonitor
{
    public enum LibmanglerUserFilterState
    {
        None = 1,
        Blocked = 2,
        Allowed = 3
    }
}
