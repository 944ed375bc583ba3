namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Event carrying error text. ErrorText keeps a public setter, so it can change after
    /// construction.
    /// </summary>
    public sealed class VpnReconnectOnErrorNotification : Event
    {
        public string ErrorText { get; set; }

        public VpnReconnectOnErrorNotification(string errorText)
        {
            ErrorText = errorText;
        }
    }
}
