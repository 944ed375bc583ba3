/*
 * Answers a gRPC debug request by reading live machine state on each call: the status of the
 * Windows RemoteAccess service, the WinDivert driver's ImagePath from the registry, and whether
 * the TCP/IP IpEnableRouter value equals 1. The meshnet flag in the result is always true.
 */
using Microsoft.Win32;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using System.ServiceProcess;
using System.Threading.Tasks;

namespace LorbeRel.Service.Meshnet;

[GrpcService]
public class MeshnetGetDebugStatsGrpc : IMeshnetGetDebugStatsGrpc, IGrpcService<IMeshnetGetDebugStatsGrpc>
{
    private const string WindowsRoutingService = "RemoteAccess";

    private const string RoutingRegistryKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\Tcpip\Parameters";
    private const string RoutingRegistryValue = "IpEnableRouter";

    private const string WinDivertDriverPathKey = @"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\WinDivert";
    private const string WinDivertDriverPathValue = "ImagePath";

    public Task<MeshnetDebugStats> ServiceValues()
    {
        return GetServiceValues();
    }

    private async Task<MeshnetDebugStats> GetServiceValues()
    {
        return new MeshnetDebugStats
        {
            ServiceState = GetServiceState(WindowsRoutingService),
            WinDivertInstallPath = GetWinDivertDriverRegistryPath(),
            IsIpEnabled = IsIpRoutingRegistrySet(),
            IsMeshnetFcEnabled = true
        };
    }

    private static bool IsIpRoutingRegistrySet()
    {
        try
        {
            // Registry.GetValue returns null if the key is absent and the default 0 if only the
            // value is absent, and both give false. A non-integer value throws on the cast and is
            // swallowed to false.
            return (int?)Registry.GetValue(RoutingRegistryKey, RoutingRegistryValue, 0) is 1;
        }
        catch { /* ignored */ }

        return false;
    }

    private static string GetWinDivertDriverRegistryPath()
    {
        // Null when the WinDivert key is absent, empty when ImagePath is missing.
        return (string)Registry.GetValue(WinDivertDriverPathKey, WinDivertDriverPathValue, string.Empty);
    }

    private static string GetServiceState(string serviceName)
    {
        var controller = new ServiceController
        {
            ServiceName = serviceName
        };
        // The ServiceControllerStatus name, such as Running or Stopped.
        return controller.Status.ToString();
    }
}
