/*
 * Numbers the exception categories, with GeneralMessage at 0 and the service states after it.
 */
namespace Liberation.SplitTunneling.Wrapper
{
    public enum NDivertExceptionTypes
    {
        GeneralMessage = 0,
        NDivertServiceNotRunning,
        NDivertServiceNotInstalled,
        NDivertServiceLocked
    }
}
