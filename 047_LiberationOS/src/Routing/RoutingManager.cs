/*
 * Creates a new RoutingAdapterManager for the given adapter name on each call, with nothing cached
 * or shared.
 */
using Vanara.PInvoke;
using static Vanara.PInvoke.Ws2_32;
using static Vanara.PInvoke.IpHlpApi;

namespace Liberation.OS.Routing
{
    public class RoutingManager : IRoutingManager
    {
        public IRoutingAdapterManager GetAdapter(string adapterName) => new RoutingAdapterManager(adapterName);
    }
}
