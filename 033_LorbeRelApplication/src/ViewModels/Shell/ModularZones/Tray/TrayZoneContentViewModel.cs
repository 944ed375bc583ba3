/*
 * Wraps one tray view decorator as zone content and exposes the decorator's Weight, which
 * TrayZoneContentComparer uses to order the tray items.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Tray;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Tray;

public class TrayZoneContentViewModel : BaseZoneContentViewModel<TrayZoneProperties>
{
    public int Weight => _view.Properties.Weight;

    private readonly ViewDecorator<TrayZoneProperties> _view;

    public TrayZoneContentViewModel(ViewDecorator<TrayZoneProperties> view, IDispatcher dispatcher) : base(view, dispatcher)
    {
        _view = view;
    }

    /// <summary>
    /// Returns an empty string instead of the default type name.
    /// </summary>
    public override string ToString()
    {
        return string.Empty;
    }
}
