/*
 * Defines the observable group that collects connection targets under a double VPN key, with that
 * key as a record deriving from CommonSideGroup.
 */
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping
{
    [DataTemplate("DoubleVpnGroup")]
    public class DoubleVpnGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
    {
        public DoubleVpnGroup(DoubleVpnGroupKey key)
            : base(key)
        {
        }
    }

    public record DoubleVpnGroupKey : CommonSideGroup
    {
        public DoubleVpnGroupKey()
        {
        }

        /// <summary>
        /// The with-expressions use this copy constructor; it only delegates to the base copy
        /// because this record declares no state of its own.
        /// </summary>
        protected DoubleVpnGroupKey(DoubleVpnGroupKey original)
            : base(original)
        { }
    }
}
