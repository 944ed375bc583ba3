/*
 * Registers survey state options bound to the "Surveys" configuration section, along with a
 * singleton store. The store's settings use the "local" key and a "Surveys" prefix, and
 * ActivatorUtilities resolves the remaining constructor arguments from the provider.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace LorbeRel.Core.Models.Settings;

public static class SurveyStateConfigRegistrationExtension
{
    public static IServiceCollection AddConfigForSurveyStateConfig(this IServiceCollection services)
    {
        services.AddOptions<SurveyStateConfig>()
            .BindConfiguration("Surveys");
        services.AddSingleton<ISurveyStateConfigStore>(provider =>
        {
            var settings = provider.GetRequiredService<ISettings>();
            var surveyStateSettings = settings.Create((SettingsKey)"local", new SettingsPrefix("Surveys"));
            return ActivatorUtilities.CreateInstance<SurveyStateConfigStore>(provider, surveyStateSettings);
        });

        return services;
    }
}
