using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Resiliency;

/// <summary>
/// Rotating list of API addresses; a blacklisted address is skipped until the blacklist is cleared.
/// </summary>
public interface IResiliencyUrls
{
    Task<string> Url { get; }

    Task<bool> HasNext();

    Task Blacklist(string url);

    Task<int> BlacklistSize();

    Task ClearBlacklist();
}
