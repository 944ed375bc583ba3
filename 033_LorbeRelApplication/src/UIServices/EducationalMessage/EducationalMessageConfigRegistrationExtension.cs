/*
 * Registers the EducationalMessage options binding and a singleton IEducationalMessageConfigStore,
 * backed by a settings store created under the "local" name with an EducationalMessage prefix.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Configuration;

namespace LorbeRel.Application.UIServices.EducationalMessage;

public static class EducationalMessageConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForEducationalMessageConfig(this IServiceCollection services)
    {
        services.AddOptions<EducationalMessageConfig>().BindConfiguration("EducationalMessage");

        services.AddSingleton<IEducationalMessageConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<BrareVan.Infrastructure.Settings.ISettings>();
            var specificSettings = settings.Create("local", new SettingsPrefix("EducationalMessage"));
            // ActivatorUtilities takes the remaining constructor arguments from the container and
            // passes specificSettings explicitly.
            return ActivatorUtilities.CreateInstance<EducationalMessageConfigStore>(provider, specificSettings);
        });

        return services;
    }
}
