/*
 * A MapItem for a single pin that also carries its country server group. Its cluster name is
 * always empty, while name, original name and state pass straight through to MapItem.
 */
using LorbeRel.Application.Services.Map;
using LorbeRel.Core.Interfaces.Servers;

namespace LorbeRel.Application.ViewModels.Map.MapItems;

public class PinModel : MapItem
{
    public PinModel(
        double x,
        double y,
        ICountryServerGroup country,
        string name,
        string originalName,
        MapItemStates state)
        : base(name, originalName, string.Empty, x, y, state)
    {
        Country = country;
    }

    public ICountryServerGroup Country { get; }
}
