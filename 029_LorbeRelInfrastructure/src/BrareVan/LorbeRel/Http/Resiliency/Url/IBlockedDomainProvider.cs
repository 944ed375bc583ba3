using System.Collections.Generic;

namespace BrareVan.LorbeRel.Http.Resiliency.Url;

/// <summary>
/// Domains the HTTP pipeline must not use for API calls.
/// </summary>
public interface IBlockedDomainProvider
{
    IEnumerable<string> GetDomains();
}
