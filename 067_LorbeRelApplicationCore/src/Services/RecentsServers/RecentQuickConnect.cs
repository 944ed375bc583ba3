/*
 * Quick-connect entry in the recents list: its name is the translated quick-connect text, its id
 * is fixed, and connecting goes to whatever standard server group the supplied holder returns at
 * call time. Save records it as RecentType.QuickConnect, and equality, like the other recents,
 * compares Name.
 */
using System;
using System.Threading.Tasks;

using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.Services.RecentsServers
{
    public class RecentQuickConnect : IRecent
    {
        private readonly IAppSettingsManager _settings;
        private readonly Current<IServerGroup> _standardServers;

        public RecentQuickConnect(IAppSettingsManager settings)
        {
            _settings = settings;
        }

        public RecentQuickConnect(IAppSettingsManager settings, Current<IServerGroup> standardServers)
        {
            _standardServers = standardServers;
            _settings = settings;
        }

        public string Name => Translations.QuickConnectText;

        /// <summary>
        /// A constant id, so every saved quick-connect entry carries the same id whatever language
        /// the translated Name is in.
        /// </summary>
        public int Id => -1;

        /// <summary>
        /// Value() is called on each access rather than once in the constructor, so no group is
        /// cached in this object.
        /// </summary>
        public IServerGroup ServerGroup => _standardServers.Value();

        public RecentType GetGroup()
        {
            return RecentType.QuickConnect;
        }

        public void Save()
        {
            _settings.AddRecent(new StoredRecent(Name, Id, RecentType.QuickConnect));
        }

        public Task Connect()
        {
            return _standardServers.Value().Connect();
        }

        public Task Disconnect()
        {
            // Always throws NotSupportedException; callers must not disconnect through this entry.
            throw new NotSupportedException();
        }

        public bool Equals(IRecent other)
        {
            return other?.Name == Name;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IRecent);
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }
}
