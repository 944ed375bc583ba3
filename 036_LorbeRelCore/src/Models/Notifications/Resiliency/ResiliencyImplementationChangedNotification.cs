namespace LorbeRel.Core.Models.Notifications.Resiliency
{
    /// <summary>
    /// Reports a switch of resiliency implementation.
    /// </summary>
    public class ResiliencyImplementationChangedNotification : Event
    {
        /// <summary>
        /// Represents the changed implementation. Possible values: URL, DOMAIN.
        /// </summary>
        public string Implementation { get; }

        public ResiliencyImplementationChangedNotification(string implementation)
        {
            Implementation = implementation;
        }
    }
}
