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
                .Add<ThemeManager>();
        }
    }
}
