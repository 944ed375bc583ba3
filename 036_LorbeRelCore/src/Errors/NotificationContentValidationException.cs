using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// A notification's content failed validation (a missing image, markdown out of the text's
    /// bounds), so the notification is not shown.
    /// </summary>
    public class NotificationContentValidationException : Exception
    {
        public NotificationContentValidationException(string message) : base(message) { }
        public NotificationContentValidationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
