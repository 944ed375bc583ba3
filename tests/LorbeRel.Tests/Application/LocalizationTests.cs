using Autofac;
using Autofac.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Sqlite;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Localization;
using LorbeRel.Core.Models.Settings;
using LorbeRel.FeatureConfig.Configs;
using LorbeRel.Infrastructure.WindowsSettings;
using LorbeRel.Resources;
using LorbeRel.Shared.Extensions.Autofac;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.Tests.Application;

public class LocalizationTests
{
    /// <summary>
    /// The start's before-display step (the localization initializer, registered as 040's
    /// InfrastructureModule registers it) gives TranslationKeys lookups their text.
    /// </summary>
    [Fact]
    public async Task TheStartGivesTranslationKeysTheirText()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-localization-").FullName;
        // The app's configuration with its embedded defaults (no downloaded feature config yet).
        global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(LocalizationManagerInitializer).Assembly, Environment.ProcessPath);
        var configuration = LorbeRel.Application.Configuration.ConfigurationManagerFactory.CreateBase();
        var services = new ServiceCollection();
        services.AddSingleton<IConfiguration>(configuration);
        services.AddOptions<AppSettings>().BindConfiguration("App");
        services.AddOptions<LorbeRelFeatureConfig>().BindConfiguration("");
        services.AddSingleton<ISettings>(new SqliteSettings(
            new Dictionary<string, string> { ["local"] = Path.Combine(root, "settings.db") }, configuration));
        var builder = new ContainerBuilder();
        builder.Populate(services);
        builder.Transients()
            .Add<LocalizationManagerInitializer>(eagerStart: true, registerInterface: true)
            .Add<UserDeviceSettingsProvider, IUserDeviceSettingsProvider>();
        builder.Singletons()
            .Add<LocalizationManager, ILocalizationManager>()
            .Add<LanguageRepository, ILanguageRepository>();
        builder.RegisterType<FeatureConfigFacade>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterInstance(new InProcessEventFacade()).As<IEventFacade>();
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        await using var app = builder.Build();

        // What BeforeDisplayRootViewExecutor runs.
        foreach (var step in app.Resolve<IEnumerable<IBeforeDisplayRootView>>())
        {
            await step.OnBeforeDisplayRootView();
        }

        Assert.Equal(nameof(TranslationKeys.QuickConnectText), TranslationKeys.QuickConnectText.GetValue());
        Directory.Delete(root, true);
    }
}
