namespace LorbeRel.Core.Contracts.Interfaces.Startup;

/// <summary>
/// Do action after app resources and view models are initialized
/// </summary>
public interface IAfterInit
{
    /// <summary>
    /// Called after app resources and view models are initialized.
    /// </summary>
    Task OnAfterInit();
}
