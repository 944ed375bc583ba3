/*
 * Registers the side panel's servers and elements view models through Transients().
 */
using Autofac;
using LorbeRel.Application.ViewModels.SidePanel;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels
{
    internal class ServersModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // SidePanelServersViewModel is also exposed as IOnUserChange, so anything that
            // resolves that interface receives this view model.
            builder.Transients()
                .Add<SidePanelServersViewModel, IOnUserChange>(null, true, true, false)
                .Add<SidePanelElementsViewModel>(null, true, true, false);
        }
    }
}
