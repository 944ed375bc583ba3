/*
 * Holds the group type for plain server entries, keyed by ServersGroupKey, plus that key. Neither
 * adds anything beyond narrowing the types of ObservableGroup and CommonSideGroup.
 */
using Caliburn.Micro;
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;
using Melranex.UI.Controls.Collections;
using Melranex.UI.Controls.Extensions;
using LorbeRel.Core.Models.Servers;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Grouping
{
    public class ServersGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
    {
        public ServersGroup(ServersGroupKey key)
            : base(key)
        {
        }
    }

    /// <summary>
    /// Equal only to another ServersGroupKey whose inherited values match.
    /// </summary>
    public record ServersGroupKey : CommonSideGroup;
}
