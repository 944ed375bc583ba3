namespace LorbeRel.Core.Models.Servers;

/// <summary>
/// A country entry of the server lists (auto-connect choices, recents).
/// </summary>
public class CountryList
{
    public int CountryID { get; set; }

    public string CountryName { get; set; } = string.Empty;

    public string CountryCode { get; set; } = string.Empty;
}
