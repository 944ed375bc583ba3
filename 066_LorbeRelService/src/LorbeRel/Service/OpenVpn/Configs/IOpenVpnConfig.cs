using System.Threading.Tasks;

namespace LorbeRel.Service.OpenVpn.Configs;

/// <summary>
/// The text of an OpenVPN configuration.
/// </summary>
public interface IOpenVpnConfig
{
    Task<string> Read();
}
