using Liberation.Vpn.OpenVpn.Management;
using System.Threading;
using System.Threading.Tasks;

namespace Liberation.Vpn.OpenVpn.Management.Interfaces
{
    /// <summary>
    /// Line-based connection to an OpenVPN process's management interface.
    /// </summary>
    public interface IManagementStream
    {
        Task Connect(string host, ManagementPortGenerator port);
        Task WriteLine(string message);
        Task<string> ReadLine(CancellationToken cancellationToken);
        void Disconnect();
    }
}
