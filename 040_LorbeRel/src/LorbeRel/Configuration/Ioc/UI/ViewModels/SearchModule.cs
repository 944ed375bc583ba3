/*
 * Registers the search bar, the search results view model and the server search filter through
 * Transients().
 */
using Autofac;
using LorbeRel.Application.ViewModels.Search;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels
{
    internal class SearchModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // SearchResultsViewModel is the only entry here that passes true for both leading
            // flags.
            builder.Transients()
                .Add<SearchBarViewModel>(null, false, false, false)
                .Add<SearchResultsViewModel>(null, true, true, false)
                .Add<SearchServersFilter>(null, false, false, false);
        }
    }
}
