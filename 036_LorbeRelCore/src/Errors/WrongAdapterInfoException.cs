/*
 * Exception type that adds no behaviour of its own: it passes the message, the filtered and full
 * interface arrays, and the selected interface straight to BaseAdapterException.
 */
using System.Net.NetworkInformation;

namespace LorbeRel.Core.Errors;

public class WrongAdapterInfoException : BaseAdapterException
{
    public WrongAdapterInfoException(
        string message,
        NetworkInterface[] filteredNetworkInterfaces,
        NetworkInterface[] allNetworkInterfaces,
        NetworkInterface selectedInterface
    )
        : base(message, filteredNetworkInterfaces, allNetworkInterfaces, selectedInterface)
    {
    }
}
