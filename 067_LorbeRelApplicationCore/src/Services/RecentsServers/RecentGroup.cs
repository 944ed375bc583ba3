/*
 * Wraps a server group as a recent-connection entry: it exposes a display name, a stable numeric
 * id and a recent type, persists itself through the settings manager as a StoredRecent, and
 * forwards Connect and Disconnect to the wrapped group. Equality and hashing both use Name, so two
 * entries whose groups share a display name count as the same recent.
 */
using LorbeRel.Application.Services.Servers;
using System.Threading.Tasks;

using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Infrastructure.Settings;

namespace LorbeRel.Application.Core.Services.RecentsServers
{
    public class RecentGroup : IRecent
    {
        private readonly IAppSettingsManager _settings;
        private readonly IServerGroup _group;

        public RecentGroup(IAppSettingsManager settings, IServerGroup group)
        {
            _settings = settings;
            _group = group;
        }

        /// <summary>
        /// City groups show their region display name and every other group uses its own Name; this
        /// value is what Equals and GetHashCode compare.
        /// </summary>
        public string Name => _group is City city ? city.ToRegionDisplayName() : _group.Name;

        /// <summary>
        /// Id comes from the group name, not the display name, hashed the same way in every process
        /// so stored ids still match after a restart.
        /// </summary>
        public int Id => UserNameProvider.GetDeterministicHashCode(_group.Name);

        public IServerGroup ServerGroup => _group;

        public RecentType GetGroup()
        {
            if (_group is Country)
            {
                return RecentType.Country;
            }

            // Only Country and Category are checked, so any other group, not only a City, is
            // reported as RecentType.City.
            return _group is Category ? RecentType.Category : RecentType.City;
        }

        public void Save()
        {
            _settings.AddRecent(
                new StoredRecent(
                    Name,
                    Id,
                    GetGroup()
                )
            );
        }

        public Task Connect()
        {
            return _group.Connect();
        }

        public Task Disconnect()
        {
            return _group.Disconnect();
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
