namespace LorbeRel.Core.Models.UiStates;
/// <summary>
/// Country is zero, so it is the default.
/// </summary>
public enum ConnectionType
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
    Onboarding,
    DedicatedServer
}
