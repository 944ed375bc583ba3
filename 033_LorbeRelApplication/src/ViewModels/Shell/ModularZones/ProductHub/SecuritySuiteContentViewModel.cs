/*
 * Screen for one security suite entry; it exposes the decorator's Weight as its sort key in the
 * zone's ordered list.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.ProductHub;

public class SecuritySuiteContentViewModel : BaseZoneContentViewModel<SecuritySuiteZoneProperties>
{
    private readonly ViewDecorator<SecuritySuiteZoneProperties> _view;

    public SecuritySuiteContentViewModel(ViewDecorator<SecuritySuiteZoneProperties> view, IDispatcher dispatcher)
        : base(view, dispatcher)
    {
        _view = view;
    }

    public int Weight => _view.Properties.Weight;

    /// <summary>
    /// Empty text, so anything that shows the object through ToString shows nothing instead of the
    /// type name.
    /// </summary>
    public override string ToString() => string.Empty;
}
