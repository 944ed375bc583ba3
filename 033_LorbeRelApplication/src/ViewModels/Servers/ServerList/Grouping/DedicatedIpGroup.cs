/*
 * Defines the observable group that holds connection targets under a dedicated IP key, with that
 * key as a stateless record derived from CommonSideGroup.
 */
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping
{
    [DataTemplate("DedicatedIpGroup")]
    public class DedicatedIpGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
    {
        public DedicatedIpGroup(DedicatedIpGroupKey key)
            : base(key)
        {
        }
    }

    public record DedicatedIpGroupKey : CommonSideGroup
    {
        public DedicatedIpGroupKey()
        {
        }

        /// <summary>
        /// The with-expressions use this copy constructor; it just forwards to the base copy, since
        /// the record adds no fields to copy.
        /// </summary>
        protected DedicatedIpGroupKey(DedicatedIpGroupKey original)
            : base(original)
        {
        }
    }
}
