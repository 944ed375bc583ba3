namespace LorbeRel.Core.Interfaces.Settings;

/// <summary>
/// The DNS servers to use while Meshnet is on.
/// </summary>
public interface IMeshnetDnsHosts : IDnsHosts
{
}
