using System.IO;
using Liberation.Configuration;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Service.OpenVpn.ConfigTemplate.Common;

/// <summary>
/// The template shipped with the service (next to its entry assembly), used when the downloaded
/// one cannot be had; XOR protocols have their own file, as in TemplatePathByVpnProtocol.
/// </summary>
public sealed class TemplateFallbackPathByVpnProtocol : IScalar<string>
{
    private const string TemplateFile = "template.xslt";
    private const string XorTemplateFile = "xor_template.xslt";

    private readonly VpnProtocol _protocol;
    private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;

    public TemplateFallbackPathByVpnProtocol(VpnProtocol protocol, ISandboxAssembliesCacheProvider assembliesCacheProvider)
    {
        _protocol = protocol;
        _assembliesCacheProvider = assembliesCacheProvider;
    }

    public string Value()
    {
        string templateFile = _protocol == VpnProtocol.OpenVpnXorUdp || _protocol == VpnProtocol.OpenVpnXorTcp
            ? XorTemplateFile
            : TemplateFile;

        return Path.Combine(_assembliesCacheProvider.EntryAssemblyDirectory(), "configs", "templates", templateFile);
    }
}
