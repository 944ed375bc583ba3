/*
 * Wraps a resolved server and its description as a recent-list entry. Connect and Disconnect are
 * passed straight to the server. Save writes the entry's name, id and group type to settings.
 * Equality and hashing both use Name alone.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.Services.RecentsServers
{
    public class RecentServer : IRecent, IConnectable, IEquatable<IRecent>
    {
        private readonly IAppSettingsManager _settings;
        private readonly IServer _server;
        private readonly ServerDescription _description;

        public RecentServer(IAppSettingsManager settings, IServer server, ServerDescription description)
        {
            _settings = settings;
            _server = server;
            _description = description;
        }

        public string Name => _description.Name;
        public int Id => _description.Id;

        /// <summary>
        /// Virtual so derived entries can report another type; Save reads it, so the stored type
        /// follows any override.
        /// </summary>
        public virtual RecentType GetGroup() => RecentType.Server;
        /// <summary>
        /// A single server belongs to no server group here.
        /// </summary>
        public IServerGroup ServerGroup => null;

        public ServerDescription Describe() => _description;

        public void Save() => _settings.AddRecent(new StoredRecent(Name, Id, GetGroup()));

        public Task Connect() => _server.Connect();

        public Task Disconnect() => _server.Disconnect();

        public bool Equals(IRecent other)
        {
            // Only Name is compared, so entries with the same name but a different Id or type
            // count as equal.
            return other?.Name == Name;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IRecent);
        }

        public override int GetHashCode()
        {
            // Built from Name only, so it stays consistent with Equals.
            return Name.GetHashCode();
        }
    }
}
