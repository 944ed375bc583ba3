/*
 * Serves a file-backed template through the cache under a caller-supplied key. Update writes the
 * persisted template and then removes that key from the cache, so the next Read goes back through
 * Fetch to the file-backed Read.
 */
using System.Threading.Tasks;
using Liberation.Configuration;
using LorbeRel.Core.Common;

namespace LorbeRel.Service.OpenVpn.ConfigTemplate;

public sealed class FileBackedCachedOpenVpnConfigTemplate : IOpenVpnConfigTemplate
{
    private readonly Cache _cache;
    private readonly FileBackedOpenVpnConfigTemplate _persistedTemplate;
    private readonly IScalar<string> _key;

    public FileBackedCachedOpenVpnConfigTemplate(Cache cache, FileBackedOpenVpnConfigTemplate template, IScalar<string> cacheKey)
    {
        _cache = cache;
        _persistedTemplate = template;
        _key = cacheKey;
    }

    public async Task Update()
    {
        await _persistedTemplate.Write();
        // Invalidation runs only after Write completes. If Write throws, the cached entry stays.
        _cache.Invalidate(_key.Value());
    }

    public async Task<string> Read()
    {
        return await _cache.Fetch(_key.Value(), async () => await _persistedTemplate.Read());
    }
}
