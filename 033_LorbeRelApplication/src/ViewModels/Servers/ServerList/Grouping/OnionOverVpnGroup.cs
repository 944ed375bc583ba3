/*
 * Defines the observable group that collects connection targets under an onion-over-VPN key, with
 * that key as a stateless record deriving from CommonSideGroup.
 */
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping
{
    [DataTemplate("OnionOverVpnGroup")]
    public class OnionOverVpnGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
    {
        public OnionOverVpnGroup(OnionOverVpnGroupKey key)
            : base(key)
        {
        }
    }

    public record OnionOverVpnGroupKey : CommonSideGroup
    {
        public OnionOverVpnGroupKey()
        {
        }

        /// <summary>
        /// The with-expressions use this copy constructor; it only delegates to the base copy
        /// because this record declares no state of its own.
        /// </summary>
        protected OnionOverVpnGroupKey(OnionOverVpnGroupKey original)
            : base(original)
        { }
    }
}
