/*
 * Stores a recent connection entry whose identity depends on its type. Equals compares only the
 * ids and group that matter for the Type. GetHashCode hashes the same fields, so a HashSet or
 * Dictionary treats such recents as one entry.
 */
using System;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Core.Models.RecentsServers
{
    public class StoredRecent : IEquatable<StoredRecent>
    {
        public StoredRecent()
        {
        }

        public StoredRecent(RecentType type, ServerGroup group, int? countryId, int? cityId, int? serverId)
        {
            Type = type;
            Group = group;
            CountryId = countryId;
            CityId = cityId;
            ServerId = serverId;
        }

        /// <summary>
        /// Init-only, so the values can be set by the constructor or an object initializer and are
        /// fixed after that.
        /// </summary>
        public RecentType Type { get; init; }

        public ServerGroup Group { get; init; }

        public int? CountryId { get; init; }

        public int? CityId { get; init; }

        public int? ServerId { get; init; }

        public override bool Equals(object? obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // A non-StoredRecent object becomes null through the cast and compares unequal.
            return Equals(obj as StoredRecent);
        }

        public bool Equals(StoredRecent? other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (Type != other.Type)
            {
                return false;
            }

            // Fields outside the type's case are ignored: two Country recents with CountryId 5 are
            // equal even when their ServerId differs. All QuickConnect recents equal each other. A
            // Type not listed here is equal only to the same instance.
            return Type switch
            {
                RecentType.QuickConnect => true,
                RecentType.Server => ServerId == other.ServerId,
                RecentType.MeshnetItem => ServerId == other.ServerId,
                RecentType.Category => Group == other.Group,
                RecentType.CategoryCountry => Group == other.Group && CountryId == other.CountryId,
                RecentType.CategoryCity => Group == other.Group && CityId == other.CityId,
                RecentType.CategoryServer => Group == other.Group && ServerId == other.ServerId,
                RecentType.Country => CountryId == other.CountryId,
                RecentType.City => CityId == other.CityId,
                _ => false
            };
        }

        /// <summary>
        /// Hashes only the fields that Equals compares for the recent's Type, so equal recents
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            // The multiply-by-397-then-XOR steps run unchecked by default, so overflow wraps
            // instead of throwing. A null id hashes to 0. QuickConnect and unlisted types hash by
            // Type alone.
            var hash = (int)Type;
            return Type switch
            {
                RecentType.Server => (hash * 397) ^ ServerId.GetHashCode(),
                RecentType.MeshnetItem => (hash * 397) ^ ServerId.GetHashCode(),
                RecentType.Category => (hash * 397) ^ (int)Group,
                RecentType.CategoryCountry => (((hash * 397) ^ (int)Group) * 397) ^ CountryId.GetHashCode(),
                RecentType.CategoryCity => (((hash * 397) ^ (int)Group) * 397) ^ CityId.GetHashCode(),
                RecentType.CategoryServer => (((hash * 397) ^ (int)Group) * 397) ^ ServerId.GetHashCode(),
                RecentType.Country => (hash * 397) ^ CountryId.GetHashCode(),
                RecentType.City => (hash * 397) ^ CityId.GetHashCode(),
                _ => hash
            };
        }
    }
}
