/*
 * Server metadata that normalizes constructor input and answers questions about category,
 * protocol, load and distance. Both constructors turn the country, city and version strings into
 * empty strings instead of null, and fill the category and protocol arrays through SafeToArray or
 * with empty arrays. Subdivision, city code and entry country stay as passed, and PublicKey is
 * never set by either constructor, so these can be null. Load is the only value that changes
 * through a dedicated method.
 */
using LorbeRel.Core.Models.Geo;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Servers;

public class MetaData
{
    /// <summary>
    /// Load at or above this value counts as overloaded.
    /// </summary>
    private const int MaxServerLoad = 100;

    public MetaData(
        string countryName,
        int countryId,
        string countryCode,
        ServerGroup[] categories,
        int load,
        Coordinates coordinates,
        string cityName,
        int cityId,
        string version,
        VpnProtocol[] vpnProtocols,
        bool isVirtualServer = false,
        string subdivisionName = null,
        string subdivisionCode = null,
        string cityCode = null,
        string entryCountryCode = null)
    {
        CountryId = countryId;
        CountryName = countryName ?? string.Empty;
        CountryCode = countryCode ?? string.Empty;
        Categories = categories.SafeToArray();
        Load = load;
        Coordinates = coordinates;
        Version = version ?? string.Empty;
        CityName = cityName ?? string.Empty;
        CityId = cityId;
        VpnProtocols = vpnProtocols.SafeToArray();
        IsVirtualServer = isVirtualServer;
        SubdivisionName = subdivisionName;
        SubdivisionCode = subdivisionCode;
        CityCode = cityCode;
        EntryCountryCode = entryCountryCode;
    }

    /// <summary>
    /// Leaves PublicKey, subdivision fields, CityCode and EntryCountryCode null and puts
    /// coordinates at (0, 0).
    /// </summary>
    public MetaData()
    {
        CountryId = 0;
        CountryName = string.Empty;
        CountryCode = string.Empty;
        Categories = new ServerGroup[] { };
        Load = 0;
        Coordinates = new Coordinates(0, 0);
        Version = string.Empty;
        CityName = string.Empty;
        CityId = 0;
        VpnProtocols = new VpnProtocol[] { };
        IsVirtualServer = false;
    }

    public string CountryName { get; set; }

    public int CountryId { get; }

    public string CityName { get; set; }

    public int CityId { get; }

    public string PublicKey { get; set; }

    public VpnProtocol[] VpnProtocols { get; set; }

    public string CountryCode { get; set; }

    public int Load { get; set; }

    public ServerGroup[] Categories { get; set; }

    public string Version { get; set; }

    public Coordinates Coordinates { get; set; }

    public bool IsVirtualServer { get; }

    public string SubdivisionName { get; set; }

    public string SubdivisionCode { get; set; }

    public string CityCode { get; set; }

    public string EntryCountryCode { get; }

    /// <summary>
    /// Returns the first non-Standard group in array order, so [Standard, X, Y] gives X. An empty
    /// array, or one holding only Standard, gives Standard.
    /// </summary>
    public ServerGroup Category()
    {
        foreach (var group in Categories)
        {
            if (group != ServerGroup.Standard)
            {
                return group;
            }
        }

        return ServerGroup.Standard;
    }

    public bool IsOfCategory(ServerGroup searchCategory)
    {
        return Categories.ContainsInArray(searchCategory);
    }

    public bool IsOfProtocol(VpnProtocol protocol)
    {
        return VpnProtocols.ContainsInArray(protocol);
    }

    /// <summary>
    /// A load of 100 returns true and 99 returns false.
    /// </summary>
    public bool IsOverloaded()
    {
        return Load >= MaxServerLoad;
    }

    public bool IsDedicatedIpServer => Categories.ContainsInArray(ServerGroup.DedicatedIp);

    /// <summary>
    /// Same effect as assigning the Load property directly.
    /// </summary>
    public void UpdateLoad(int load)
    {
        Load = load;
    }

    /// <summary>
    /// Delegates to this server's coordinates, so the result depends on
    /// Coordinates.DistanceKilometers.
    /// </summary>
    public double MeasureDistanceKilometers(Coordinates coordinates)
    {
        return Coordinates.DistanceKilometers(coordinates);
    }
}
