/*
 * Defines the observable group that collects connection targets under a country key, with that key
 * as a record deriving from the CommonSideGroup record.
 */
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping
{
    [DataTemplate("CountryGroup")]
    public class CountryGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
    {
        public CountryGroup(CountryGroupKey key)
            : base(key)
        {
        }
    }

    public record CountryGroupKey : CommonSideGroup
    {
        public CountryGroupKey()
        {
        }

        /// <summary>
        /// The with-expressions use this copy constructor; it only delegates to the base copy
        /// because this record declares no state of its own.
        /// </summary>
        protected CountryGroupKey(CountryGroupKey original)
            : base(original)
        {
        }
    }
}
