/*
 * Observable group of connection targets under a SpecialtyServersGroupKey, tied to the
 * "SpecialtyServersGroup" data template; the key adds no members to CommonSideGroup.
 */
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;

[DataTemplate("SpecialtyServersGroup")]
public class SpecialtyServersGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
{
    public SpecialtyServersGroup(SpecialtyServersGroupKey key)
        : base(key)
    {
    }
}

public record SpecialtyServersGroupKey : CommonSideGroup;
