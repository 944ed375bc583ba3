namespace LorbeRel.Core.Interfaces.Settings;

/// <summary>
/// Every DNS host the app itself may send queries to, whichever DNS option is in use.
/// </summary>
public interface IWhitelistedDnsHosts : IDnsHosts
{
}
