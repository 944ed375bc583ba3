/*
 * Settings for a security suite view; its only setting is a Weight.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;

public class SecuritySuiteZoneProperties
{
    public int Weight { get; set; }
}
