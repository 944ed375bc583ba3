/*
 * Observable group of connection targets for country search results, keyed by a
 * SearchCountryGroupKey and tied to the "SearchCountryGroup" data template.
 */
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping;

[DataTemplate("SearchCountryGroup")]
public class SearchCountryGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
{
    public SearchCountryGroup(SearchCountryGroupKey key)
        : base(key)
    {
    }
}

public record SearchCountryGroupKey : CommonSideGroup;
