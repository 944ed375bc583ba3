/*
 * Autofac module that registers the tray icon view model as one shared instance for the container.
 */
using Autofac;
using LorbeRel.Application.ViewModels.Tray;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Application.Configuration
{
    public class TrayModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Singletons().Add<TrayIconViewModel>();
        } 
    }
}
