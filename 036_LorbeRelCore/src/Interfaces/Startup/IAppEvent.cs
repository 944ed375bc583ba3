namespace LorbeRel.Core.Interfaces.Startup
{
    /// <summary>
    /// Marker of the application lifecycle hooks (IBeforeStartup, IAfterStartup, IOnUserChange, ...)
    /// that the bootstrapper runs.
    /// </summary>
    public interface IAppEvent
    {
    }
}
