namespace LorbeRel.Core.Models.RecentsServers;
/// <summary>
/// Implicit values follow declaration order, so appending keeps existing numbers stable.
/// </summary>
public enum RecentType
{
    QuickConnect,
    Server,
    Category,
    CategoryCountry,
    CategoryCity,
    CategoryServer,
    Country,
    City,
    MeshnetItem
}
