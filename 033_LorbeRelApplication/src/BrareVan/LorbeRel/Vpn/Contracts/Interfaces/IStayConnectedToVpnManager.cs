using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

/// <summary>
/// What happens to the VPN connection when the app is closed.
/// </summary>
public interface IStayConnectedToVpnManager
{
    ConnectionBehaviorOnAppExit CurrentConnectionBehaviorOnAppExit { get; }

    Task Save(ConnectionBehaviorOnAppExit behavior);

    /// <summary>
    /// Closes the app, keeping or dropping the connection as the user chose.
    /// </summary>
    Task ShutdownApp();
}
