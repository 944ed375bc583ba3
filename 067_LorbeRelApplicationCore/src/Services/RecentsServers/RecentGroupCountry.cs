/*
 * Recent-entry wrapper for server groups that adds a CategoryCountry case: such groups get a
 * region display name and their own recent type. Save stores name, id and type through the
 * settings manager, Connect and Disconnect delegate to the group, and Equals and GetHashCode both
 * compare Name.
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
    public class RecentGroupCountry : IRecent
    {
        private readonly IAppSettingsManager _settings;
        private readonly IServerGroup _group;

        public RecentGroupCountry(IAppSettingsManager settings, IServerGroup group)
        {
            _settings = settings;
            _group = group;
        }

        public string Name => _group is CategoryCountry city ? city.ToRegionDisplayName() : _group.Name;

        /// <summary>
        /// Unlike RecentGroup, this hashes Name, so for a CategoryCountry group the id follows the
        /// region display name rather than the group's own name.
        /// </summary>
        public int Id => UserNameProvider.GetDeterministicHashCode(Name);

        public IServerGroup ServerGroup => _group;

        public RecentType GetGroup()
        {
            // The first matching case wins, so a group that matches Country is reported as Country
            // even if it would also match a later case; anything unmatched falls through to City.
            switch (_group)
            {
                case Country _:
                    return RecentType.Country;
                case Category _:
                    return RecentType.Category;
                case CategoryCountry _:
                    return RecentType.CategoryCountry;
                default:
                    return RecentType.City;
            }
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
