using LorbeRel.Core.Interfaces.CyberSec;

namespace LorbeRel.Core.Interfaces.Settings;

/// <summary>
/// The CyberSec DNS servers to use when the API cannot give them.
/// </summary>
public interface IFallbackCyberSecHostsProvider : ICyberSecHostsProvider
{
}
