namespace LorbeRel.Core.Contracts.Interfaces.Startup;

/// <summary>
/// Easy to listen for all services so you just need to implement IBeforeShutdown interface in your service and
/// use your private initialize method from there.
/// </summary>
public interface IBeforeShutdown
{
    /// <summary>
    /// The token lets shutdown end hooks that take too long.
    /// </summary>
    Task OnBeforeShutdown(CancellationToken ct);
}
