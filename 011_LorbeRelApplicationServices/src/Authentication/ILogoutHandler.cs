namespace LorbeRel.Application.Services.Authentication;

/// <summary>
/// Interface for a handler that handles the log out.
/// </summary>
public interface ILogoutHandler
{
    /// <summary>
    /// Waits for log out to be complete.
    /// </summary>
    /// <returns>A task.</returns>
    Task WaitForFullyLoggedOut();
}
