/*
 * Registers the tray's view models with Autofac: the popup under Transients(), and the
 * threat-protection tray, recents, icon and app-controls view models under Singletons().
 */
using Autofac;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.UI.ViewModels;

internal class TrayModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder
            .Transients()
            .Add<TrayPopupViewModel>(registerType: true, registerInterface: true);

        // TrayPopupAppControlsViewModel passes no flags, so it takes Add's defaults, unlike the
        // three entries above it.
        builder
            .Singletons()
            .Add<ThreatProtectionTrayViewModel>(registerType: true, registerInterface: true)
            .Add<TrayRecentsViewModel>(registerType: true, registerInterface: true)
            .Add<TrayIconViewModel>(registerType: true, registerInterface: true)
            .Add<TrayPopupAppControlsViewModel>();
    }
}
