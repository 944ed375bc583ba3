using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping
{
    [DataTemplate("ObfuscatedGroup")]
    public class ObfuscatedGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
    {
        public ObfuscatedGroup(ObfuscatedGroupKey key)
            : base(key)
        {
        }
    }

    public record ObfuscatedGroupKey : CommonSideGroup
    {
        public ObfuscatedGroupKey()
        {
        }

        /// <summary>
        /// The with-expressions use this copy constructor; it just forwards to the base copy, since
        /// the record adds no fields to copy.
        /// </summary>
        protected ObfuscatedGroupKey(ObfuscatedGroupKey original)
            : base(original)
        { }
    }
}
