/*
 * Puts two IP Helper calls behind an interface. One finds the best interface index toward an IPv4
 * address given as a uint, and the other registers a route-change callback.
 */
using System.Runtime.InteropServices;
using Vanara.PInvoke;

namespace LorbeRel.Infrastructure.Connectivity;

public interface IIpHlpApiPInvokeFacade
{
    int GetBestInterface(uint destAddr, out uint bestIfIndex);
    Win32Error NotifyRouteChange(Ws2_32.ADDRESS_FAMILY addressFamily, IpHlpApi.PIPINTERFACE_CHANGE_CALLBACK callback, [In, Optional] nint callerContext, bool initialNotification, out nint notificationHandle);
}
