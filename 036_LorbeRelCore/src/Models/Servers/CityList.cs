namespace LorbeRel.Core.Models.Servers;

/// <summary>
/// A city entry of the server lists (auto-connect choices, recents).
/// </summary>
public class CityList
{
    public int CityId { get; set; }

    public string CityName { get; set; } = string.Empty;
}
