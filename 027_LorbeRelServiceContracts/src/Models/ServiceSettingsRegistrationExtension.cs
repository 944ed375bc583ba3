/*
 * Registers ServiceSettings as options bound from the "service" configuration section, plus a
 * singleton settings store over an ISettings scoped to that same key.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace LorbeRel.Service.Contracts.Models;

public static class ServiceSettingsRegistrationExtension
{
    public static IServiceCollection AddConfigForServiceSettings(this IServiceCollection services)
    {
        // Binds from the "service" section, matching the ConfigDto key on ServiceSettings.
        services.AddOptions<ServiceSettings>()
            .BindConfiguration("service");

        services.AddSingleton<IServiceSettingsStore>(provider =>
        {
            var root = provider.GetRequiredService<ISettings>();
            var scoped = root.Create((SettingsKey)"service", new SettingsPrefix(""));
            // The scoped instance is passed explicitly, so ActivatorUtilities uses it for the
            // ISettings parameter and resolves IOptionsMonitor from the container.
            return ActivatorUtilities.CreateInstance<ServiceSettingsStore>(provider, scoped);
        });
        
        return services;
    }
}
