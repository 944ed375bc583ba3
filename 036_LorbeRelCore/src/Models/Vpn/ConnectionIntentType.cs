/*
 * Enum with implicit sequential values, QuickConnect 0 through Server 16. Inserting or reordering
 * members renumbers every member after that point.
 */
namespace LorbeRel.Core.Models.Vpn;

public enum ConnectionIntentType
{
    QuickConnect,
    Group,
    GroupCountry,
    Country,
    City,
    Specific,
    GroupCity,

    // Members the application's callers use
    Auto,
    Automatic,
    Category,
    CategoryConnect,
    CityConnect,
    CountryConnect,
    Default,
    DoubleClickConnect,
    Manual,
    Server
}
