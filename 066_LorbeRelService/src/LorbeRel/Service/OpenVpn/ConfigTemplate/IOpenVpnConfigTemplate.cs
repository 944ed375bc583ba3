using System.Threading.Tasks;

namespace LorbeRel.Service.OpenVpn.ConfigTemplate;

/// <summary>
/// The XSLT template an OpenVPN configuration is built from.
/// </summary>
public interface IOpenVpnConfigTemplate
{
    Task<string> Read();
}
