using System.Threading;
using System.Threading.Tasks;

namespace Liberation.Vpn.OpenVpn.Internal.Management
{
    /// <summary>
    /// Line-based connection to an OpenVPN process's management interface.
    /// </summary>
    internal interface IManagementStream
    {
        Task Connect(string host, ManagementPortGenerator port);
        Task WriteLine(string message);
        Task<string> ReadLine(CancellationToken cancellationToken);
        void Disconnect();
    }
}
