/*
 * Defines the group of connection targets keyed by city, and its key type. The group only hands
 * its key to ObservableGroup, so a city group can't be built from any other kind of key.
 */
using System.Windows.Controls;
using Caliburn.Micro;
using LorbeRel.Application.Collections;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;
using Melranex.UI.Controls.Collections;
using Melranex.UI.Controls.Extensions;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Grouping
{
    public class CityGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
    {
        public CityGroup(CityGroupKey key)
            : base(key)
        {
        }
    }

    /// <summary>
    /// Because this is a record, equality also compares the runtime type, so this key never equals
    /// another CommonSideGroup key that holds the same values.
    /// </summary>
    public record CityGroupKey : CommonSideGroup;
}
