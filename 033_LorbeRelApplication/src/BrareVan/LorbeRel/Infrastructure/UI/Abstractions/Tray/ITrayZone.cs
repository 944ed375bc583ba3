/*
 * A zone accepting views whose decorator carries TrayZoneProperties.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Tray;

public interface ITrayZone : IZone
{
    void AddView(ViewDecorator<TrayZoneProperties> view);
}
