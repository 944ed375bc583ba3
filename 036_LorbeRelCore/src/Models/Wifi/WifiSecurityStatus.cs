/*
 * Lists Wi-Fi security states, with Secure as the zero default value.
 */
namespace LorbeRel.Core.Models.Wifi
{
    public enum WifiSecurityStatus
    {
        Secure,
        NotSecure,
        NotConnected
    }
}
