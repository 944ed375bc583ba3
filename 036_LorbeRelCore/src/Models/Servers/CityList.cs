namespace LorbeRel.Core.Models.Servers;

/// <summary>
/// A city offered in a server list picker.
/// </summary>
public class CityList
{
    public CityList(string cityName, int cityId)
    {
        CityName = cityName;
        CityId = cityId;
    }

    public string CityName { get; }

    public int CityId { get; }
}
