/*
 * Abstract base for exceptions describing malformed connection analytics; it only carries a
 * message.
 */
using System;

namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

public abstract class MalformedConnectionAnalyticsException : Exception
{
    protected MalformedConnectionAnalyticsException(string message) : base(message)
    {
    }
}
