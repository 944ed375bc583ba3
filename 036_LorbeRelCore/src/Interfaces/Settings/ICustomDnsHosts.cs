namespace LorbeRel.Core.Interfaces.Settings;

/// <summary>
/// The user's own DNS servers.
/// </summary>
public interface ICustomDnsHosts : IDnsHosts
{
}
