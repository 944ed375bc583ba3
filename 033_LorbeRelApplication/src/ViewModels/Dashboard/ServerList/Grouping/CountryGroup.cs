/*
 * Declares the group type that gathers connection targets under a country key, together with that
 * key. The constructor accepts only a CountryGroupKey and passes it to ObservableGroup unchanged.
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
using LorbeRel.Core.Models.Servers;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Grouping
{
    public class CountryGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
    {
        public CountryGroup(CountryGroupKey key)
            : base(key)
        {
        }
    }

    /// <summary>
    /// Adds no members, but its record type takes part in equality, so country keys stay distinct
    /// from city keys that hold equal data.
    /// </summary>
    public record CountryGroupKey : CommonSideGroup;
}
