namespace LorbeRel.Core.Models.Notifications.Popups
{
    /// <summary>
    /// Event carrying an action string and a label string. The constructor requires both, and
    /// neither can change afterwards.
    /// </summary>
    public sealed class DisableAutoConnectOnUntrustedWifiNotification : Event
    {
        public string Action { get; }
        public string Label { get; }

        public DisableAutoConnectOnUntrustedWifiNotification(string action, string label)
        {
            Action = action;
            Label = label;
        }
    }
}
