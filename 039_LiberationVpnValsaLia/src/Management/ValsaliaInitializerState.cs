/*
 * Defines four initialization states, with explicit values zero through three.
 */
namespace Liberation.Vpn.ValsaLia.Management
{
    public enum ValsaliaInitializerState
    {
        Deinitialized = 0,
        InProgress = 1,
        Failed = 2,
        Initialized = 3
}
}
