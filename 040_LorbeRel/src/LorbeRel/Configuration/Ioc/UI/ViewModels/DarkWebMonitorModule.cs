/*
 * Registers the dark web monitor view models, popup handler and in-app notification builder with
 * Autofac in one fluent chain through the shared Singletons helper.
 */
using Autofac;
using LorbeRel.Application.UIServices.DarkWebMonitor;
using LorbeRel.Application.ViewModels.DarkWebMonitor;
using LorbeRel.Application.ViewModels.DarkWebMonitor.Tabs;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels;

internal class DarkWebMonitorModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // Each view model passes three arguments to Add. The popup handler and notification
        // builder pass only two and leave out the third, so a new type added here should follow
        // the pattern of its group.
        builder.Singletons()
            .Add<HostViewModel>(null, true, true)
            .Add<DeprecatedViewModel>(null, true, true)
            .Add<UnsubscribedViewModel>(null, true, true)
            .Add<MainViewModel>(null, true, true)
            .Add<EnabledViewModel>(null, true, true)
            .Add<DisabledViewModel>(null, true, true)
            .Add<DarkWebMonitorPopupHandler>(null, true)
            .Add<DarkWebMonitorInAppNotificationBuilder>(null, true)
            .Add<TabViewModel>(null, true, true)
            .Add<LeaksViewModel>(null, true, true)
            .Add<ArchiveViewModel>(null, true, true);
    }
}
