namespace LorbeRel.Core.Interfaces.ToastNotifications
{
    /// <summary>
    /// Marks a message that the toast notification listener publishes when a notification asks for it.
    /// </summary>
    public interface IToastNotificationPublishMessage
    {
    }
}
