/*
 * Holds the blocked domain list, which is loaded once from the blocked domain settings after
 * application startup. Until OnAfterStartup finishes, GetDomains returns an empty array.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Infrastructure.Settings;

namespace LorbeRel.Infrastructure.DomainBlock;

public class BlockedDomainRemoteProvider : IBlockedDomainProvider, IAfterStartup
{
    /// <summary>
    /// A factory rather than an instance, so the settings object is obtained only when loading
    /// runs.
    /// </summary>
    private readonly Func<IBlockedDomainSettings> _blockedDomainSettingsAccessor;
    private string[] _blockedDomains = Array.Empty<string>();

    public BlockedDomainRemoteProvider(
        Func<IBlockedDomainSettings> blockedDomainSettingsAccessor)
    {
        _blockedDomainSettingsAccessor = blockedDomainSettingsAccessor;
    }

    public IEnumerable<string> GetDomains() => _blockedDomains;

    public async Task OnAfterStartup()
    {
        // The whole array reference is replaced in one assignment, and callers that already hold
        // the old array keep it.
        _blockedDomains = await _blockedDomainSettingsAccessor().GetBlockedDomains();
    }
}
