using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.IP;

/// <summary>
/// The user's country code once the location is known.
/// </summary>
public interface IUserCountryProvider
{
    /// <summary>
    /// Null when the location is not resolved within the timeout.
    /// </summary>
    Task<string?> GetCountryCode(TimeSpan timeout, CancellationToken ct);
}
