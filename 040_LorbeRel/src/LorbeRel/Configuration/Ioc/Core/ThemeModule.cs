using Autofac;
using LorbeRel.Application.UIServices.Theming;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Configuration.Ioc.Core
{
    internal class ThemeModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Singletons make every consumer share one theme controller, preference provider and
            // manager, so a theme change made through one is seen by all.
            builder.Singletons()
                .Add<ThemeControllerWrapper, IThemeControllerAdapter>()
                .Add<ThemePreferenceProvider, IThemePreferenceProvider>()
                .Add<ThemeManager>(asImplementedInterfaces: true);
            // The subscription dialogs of the connection compatibility check take 067's theme
            // interface, which only 067's manager implements; it is not run as a startup step.
            builder.Singletons()
                .Add<LorbeRel.Application.Core.Services.Theming.ThemeControllerWrapper, LorbeRel.Application.Core.Services.Theming.IThemeControllerAdapter>()
                .Add<LorbeRel.Application.Core.Services.Theming.ThemeManager, LorbeRel.Application.Core.Services.Theming.IThemeManager>();
        }
    }
}
