namespace ThreatProtectionService.Core.Enums
{
    /// <summary>
    /// A user's filter on a referrer or URL; names match gRPCContracts.FilterState, which maps onto it.
    /// </summary>
    public enum ReferrerFilterState
    {
        None,
        Blocked,
        Allowed
    }
}
