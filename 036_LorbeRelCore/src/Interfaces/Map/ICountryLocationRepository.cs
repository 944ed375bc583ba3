using LorbeRel.Core.Models.Map;

namespace LorbeRel.Core.Interfaces.Map
{
    /// <summary>
    /// Provides access to country coordinate data.
    /// </summary>
    public interface ICountryLocationRepository
    {
        /// <summary>
        /// Returns a <see cref="PointDouble"/> of the country position with a <paramref name="countryCode"/>.
        /// </summary>
        /// <param name="countryCode">Country code</param>
        /// <returns>Country coordinates.</returns>
        PointDouble? GetCountryLocation(string countryCode);
    }
}
