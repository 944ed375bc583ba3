namespace LorbeRel.Core.Models.Vpn;

/// <summary>
/// Specific also serves as the fallback when mapping an unrecognised recent type.
/// </summary>
public enum ConnectionIntentType
{
    QuickConnect,
    Group,
    GroupCountry,
    Country,
    City,
    Specific,
    GroupCity
}
