namespace LorbeRel.Core.Models.Servers;

/// <summary>
/// A country offered in a server list picker.
/// </summary>
public class CountryList
{
    public CountryList(string countryName, string countryCode, int countryId)
    {
        CountryName = countryName;
        CountryCode = countryCode;
        CountryID = countryId;
    }

    public string CountryName { get; }

    public string CountryCode { get; }

    public int CountryID { get; }
}
