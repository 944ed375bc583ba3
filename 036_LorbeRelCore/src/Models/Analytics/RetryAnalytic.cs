/*
 * Retry reasons for analytics: none, or no network during or after connecting.
 */
namespace LorbeRel.Core.Models.Analytics;
public enum RetryAnalytic
{
    None,
    NoNetDuringConnection,
    NoNetAfterConnection
}
