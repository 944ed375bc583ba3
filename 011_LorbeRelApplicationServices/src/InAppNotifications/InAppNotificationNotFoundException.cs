/*
 * Exception type whose only constructor passes a message to Exception.
 */
using System;

namespace LorbeRel.Application.Services.InAppNotifications;

public class InAppNotificationNotFoundException : Exception
{
    public InAppNotificationNotFoundException(string message) : base(message)
    {
    }
}
