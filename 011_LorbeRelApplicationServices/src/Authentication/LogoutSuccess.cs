using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Settings;

namespace LorbeRel.Application.Services.Authentication;

/// <summary>
/// Event published when logout has been finished.
/// </summary>
public class LogoutSuccess : IBaseEvent, INotification
{
    /// <summary>
    /// Initializes a new instance of the <see cref="LogoutSuccess"/> class.
    /// </summary>
    /// <param name="logoutOrigin">Logout origin.</param>
    public LogoutSuccess(LogoutOrigin logoutOrigin)
    {
        LogoutOrigin = logoutOrigin;
        // Timestamp set at construction, so it marks when logout finished; analytics compare it
        // with the attempt.
        TimeStamp = DateTime.UtcNow;
    }

    /// <inheritdoc />
    public DateTime TimeStamp { get; }

    /// <summary>
    /// Gets from where user logout has been initiated.
    /// </summary>
    public LogoutOrigin LogoutOrigin { get; }
}
