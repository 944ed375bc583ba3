using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Settings;

namespace LorbeRel.Application.Services.Authentication;

/// <summary>
/// Event published when logout has failed.
/// </summary>
public class LogoutError : IBaseEvent, INotification
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LogoutError"/> class.
    /// </summary>
    /// <param name="logoutOrigin">Logout origin.</param>
    public LogoutError(LogoutOrigin logoutOrigin)
    {
        LogoutOrigin = logoutOrigin;
        // Captured at construction in UTC, matching the other logout events.
        TimeStamp = DateTime.UtcNow;
    }

    /// <inheritdoc />
    public DateTime TimeStamp { get; }

    /// <summary>
    /// Gets from where user logout has been initiated.
    /// </summary>
    public LogoutOrigin LogoutOrigin { get; }
}
