using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Settings;

namespace LorbeRel.Application.Services.Authentication;

/// <summary>
/// Event published when logout has been attempted.
/// </summary>
public class LogoutAttempt : IBaseEvent, INotification
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LogoutAttempt"/> class.
    /// </summary>
    /// <param name="logoutOrigin">Logout origin.</param>
    public LogoutAttempt(LogoutOrigin logoutOrigin)
    {
        LogoutOrigin = logoutOrigin;
        // Captured at construction; analytics subtract these timestamps to measure logout
        // duration.
        TimeStamp = DateTime.UtcNow;
    }

    /// <inheritdoc />
    public DateTime TimeStamp { get; }

    /// <summary>
    /// Gets from where user logout has been initiated.
    /// </summary>
    public LogoutOrigin LogoutOrigin { get; }
}
