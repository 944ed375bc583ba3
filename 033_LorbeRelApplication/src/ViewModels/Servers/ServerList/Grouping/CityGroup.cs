/*
 * Observable group of connection targets keyed by a CityGroupKey and tied to the "CityGroup" data
 * template; the key record adds nothing to CommonSideGroup but its type.
 */
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;

[DataTemplate("CityGroup")]
public class CityGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
{
    public CityGroup(CityGroupKey key)
        : base(key)
    {
    }
}

public record CityGroupKey : CommonSideGroup;
