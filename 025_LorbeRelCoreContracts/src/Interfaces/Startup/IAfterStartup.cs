namespace LorbeRel.Core.Contracts.Interfaces.Startup;

/// <summary>
/// Do action after app initialized completely and can do what ever you need to do setup
/// </summary>
public interface IAfterStartup
{
    /// <summary>
    /// Called after the app has started completely.
    /// </summary>
    Task OnAfterStartup();
}
