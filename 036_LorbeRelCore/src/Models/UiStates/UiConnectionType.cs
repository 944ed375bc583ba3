/*
 * Enum with implicit sequential values, Country 0 through SidePanel 9, so inserting a member
 * shifts every later value.
 */
namespace LorbeRel.Core.Models.UiStates;

public enum UiConnectionType
{
    Country,
    City,
    Category,
    CategoryCountry,
    Server,
    QuickConnect,
    MeshnetItem,
    CategoryCity,
    CategoryServer,

    // Members the application's callers use
    SidePanel
}
