namespace LorbeRel.Core.Contracts.Interfaces.Startup;

/// <summary>
/// Easy to listen for all services so you just need to implement IBeforeStartup interface in your service and
/// use your private initialize method from there.
/// </summary>
public interface IBeforeStartup
{
    /// <summary>
    /// Called before startup begins, for services that need early setup.
    /// </summary>
    Task OnBeforeStartup();
}
