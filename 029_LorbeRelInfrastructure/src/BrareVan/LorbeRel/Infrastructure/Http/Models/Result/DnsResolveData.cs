/*
 * Holds how long a DNS resolve took.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

public sealed class DnsResolveData
{
    public TimeSpan ResolveTime { get; init; }
}
