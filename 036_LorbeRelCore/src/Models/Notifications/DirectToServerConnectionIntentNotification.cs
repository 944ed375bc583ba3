/*
 * Describes an intent to connect directly to a server. It holds a server description and several
 * string options fixed at construction. The label, server group and description stay settable
 * afterwards.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Models.Notifications
{
    public class DirectToServerConnectionIntentNotification : Event
    {
        public string Auto { get; }
        public string Protocol { get; }
        public string ServerGroups { get; }
        public string Server { get; }
        public string Ui { get; }
        public string Technology { get; }
        public string Label { get; set; }

        /// <summary>
        /// The constructor never assigns this, so it stays null until a caller sets it.
        /// </summary>
        public ServerGroup? ServerGroup { get; set; }
        public ServerDescription ServerDescription { get; set; }

        public DirectToServerConnectionIntentNotification(
            ServerDescription serverDescription,
            string auto,
            string protocol,
            string serverGroups,
            string server,
            string ui,
            string technology,
            string label = null)
        {
            Auto = auto;
            Protocol = protocol;
            ServerGroups = serverGroups;
            Server = server;
            Ui = ui;
            Technology = technology;
            Label = label;
            ServerDescription = serverDescription;
            // Every instance is flagged as starting a session, whatever arguments were passed.
            IsSessionStarter = true;
        }
    }
}
