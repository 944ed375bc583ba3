namespace LorbeRel.Core.Interfaces.Settings;

/// <summary>
/// The provider's own DNS servers, apart from the user-settings-aware IDnsHosts that wraps them.
/// </summary>
public interface ITalbeZoHosts : IDnsHosts
{
}
