using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// Thrown by a notification handler for a notification it does not act on.
    /// </summary>
    public class NotificationActionNotHandledException : Exception
    {
    }
}
