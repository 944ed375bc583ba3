/*
 * Registers the navigation, breadcrumb history, view-model resolution, disposal and dialog
 * services in one Autofac module. A container that loads this module can then resolve them by the
 * interface paired with each implementation.
 */
using Autofac;
using Melranex.UI.Controls.Controls.Navigation;
using Melranex.UI.Controls.History;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Application.UIServices.Navigation.Disposal;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.UIServices.Navigation.Resolver;
using LorbeRel.Application.UIServices.Navigation.ViewModel;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Core.Enums;
using DialogService = LorbeRel.Application.UIServices.Navigation.Dialog.DialogService;

namespace LorbeRel.Application.Configuration;

public class NavigationServicesModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // NavigationService, DialogService and ModalDialogShowRequestedHandler pass
        // asImplementedInterfaces: true, so they can also be reached through the other interfaces
        // they implement. Changing those flags can break consumers that resolve them that way.
        builder.Singletons()
            .Add<HistoryRepository, IHistoryRepository>()
            .Add<BreadcrumbHistoryManager, IHistoryManager>()
            .Add<NavigationService, INavigationService>(asImplementedInterfaces: true, externallyOwned: false, singleInstance: true)
            .Add<ViewModelDisposer, IViewModelDisposer>()
            .Add<ViewModelResolver, IViewModelResolver>()
            .Add<ViewModelTypeResolver, IViewModelTypeResolver>()
            .Add<DialogService>(asImplementedInterfaces: true, singleInstance: true)
            .Add<CustomDialogService>(singleInstance: true)
            .Add<ModalDialogShowRequestedHandler>(asImplementedInterfaces: true)
            .Add<ViewModelInstanceCreator, IViewModelInstanceCreator>();
    }
}
