/*
 * A zone accepting views whose decorator carries SecuritySuiteZoneProperties.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;

public interface ISecuritySuiteZone : IZone
{
    void AddView(ViewDecorator<SecuritySuiteZoneProperties> view);
}
