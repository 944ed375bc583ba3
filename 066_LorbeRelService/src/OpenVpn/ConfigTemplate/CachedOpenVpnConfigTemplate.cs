/*
 * Routes reads of the wrapped template through Cache.Fetch. The key is the wrapped template's
 * runtime type name, so every wrapper around the same template type uses one cache entry.
 */
using System.Threading.Tasks;
using Liberation.Configuration;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.OpenVpn.ConfigTemplate.Common;

namespace LorbeRel.Service.OpenVpn.ConfigTemplate;

public sealed class CachedOpenVpnConfigTemplate : IOpenVpnConfigTemplate
{
    private readonly Cache _cache;
    private readonly IOpenVpnConfigTemplate _template;

    public CachedOpenVpnConfigTemplate(Cache cache, IOpenVpnConfigTemplate template)
    {
        _cache = cache;
        _template = template;
    }

    public async Task<string> Read()
    {
        // The key carries no instance state. Two DefaultOpenVpnConfigTemplate objects with
        // different paths therefore map to the same key.
        return await _cache.Fetch(_template.GetType().FullName, async () => await _template.Read());
    }
}
