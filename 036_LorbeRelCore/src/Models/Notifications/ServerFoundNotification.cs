namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>
    /// Represesents a notification in case when user has searched any server and the server is found
    /// </summary>
    public class ServerFoundNotification : Event
    {
        public string ServerName { get; }

        public ServerFoundNotification(string serverName)
        {
            ServerName = serverName;
        }
    }
}
