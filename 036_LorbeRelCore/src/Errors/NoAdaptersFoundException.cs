/*
 * Distinct exception type for catching the no-adapters case; it passes every argument to
 * BaseAdapterException, so it carries the same three adapter entries in Data.
 */
using System.Net.NetworkInformation;

namespace LorbeRel.Core.Errors;

public class NoAdaptersFoundException : BaseAdapterException
{
    public NoAdaptersFoundException(
        string message,
        NetworkInterface[] filteredNetworkInterfaces,
        NetworkInterface[] allNetworkInterfaces,
        NetworkInterface selectedInterface)
        : base(message, filteredNetworkInterfaces, allNetworkInterfaces, selectedInterface)
    {
    }
}
