/*
 * Opens the local service control manager with every access right granted.
 */
using static Vanara.PInvoke.AdvApi32.SC_STATUS_TYPE;
using Vanara.InteropServices;
using Vanara.PInvoke;

namespace Liberation.PacketDivert.Helpers
{
    internal static class SCHelper
    {
        private static AdvApi32.SafeSC_HANDLE GetServiceManager()
        {
            // Null machine and database names target this computer's active services database.
            return AdvApi32.OpenSCManager(null, null, AdvApi32.ScManagerAccessTypes.SC_MANAGER_ALL_ACCESS);
        }
    }
}
