/*
 * Observable group of connection targets tied to the "ServersGroup" data template; because records
 * compare their type, its key never equals another group's key that holds the same values.
 */
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;

[DataTemplate("ServersGroup")]
public class ServersGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
{
    public ServersGroup(ServersGroupKey key)
        : base(key)
    {
    }
}

public record ServersGroupKey : CommonSideGroup;
