/*
 * Three asynchronous yes-or-no decisions: whether to auto-connect, whether to untrust Wi-Fi, and
 * whether the network is auto-connectable.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.AutoConnect;

public interface IAutoConnectResolver
{
    Task<bool> ShouldAutoConnect();

    Task<bool> ShouldUntrustWifi();

    Task<bool> IsNetworkAutoConnectable();
}
