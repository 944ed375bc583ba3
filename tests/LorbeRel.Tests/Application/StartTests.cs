using Autofac;
using Autofac.Builder;
using Autofac.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using LorbeRel.Configuration.Ioc.Infrastructure;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.Parallel;
using LorbeRel.Infrastructure.Servers;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Startup;
using LorbeRel.Startup.Executors.Startup;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Tests.Application;

public class StartTests
{
    /// <summary>
    /// The client's start on a fresh machine (no servers file yet): its before-startup step copies
    /// the bundled server snapshot (shipped beside the app) into the servers file, which the start
    /// then reads before it shows the shell; the status box reads its texts from the resources.
    /// </summary>
    [Fact]
    public async Task FreshStartReadsTheBundledServerSnapshot()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
        // The start's step executors and server list modules, with the task factory, serializer,
        // logging and feature config as ConfigurableServicesModule and SettingsInfrastructureModule
        // register them.
        var builder = new ContainerBuilder();
        builder.RegisterModule(new StartupModule());
        builder.RegisterModule(new ServersInfrastructureModule());
        builder.Singletons().Add<SequentialTaskFactory>(asImplementedInterfaces: true, asSelf: true);
        builder.Singletons().Add<JsonSerializer, IJsonSerializer>();
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddOptions<LorbeRelFeatureConfig>();
        builder.Populate(services);
        await using var container = builder.Build(ContainerBuildOptions.IgnoreStartableComponents);
        var serversFile = container.Resolve<IServersFile>();
        var storeFile = await serversFile.GetStoreFileName();
        Directory.CreateDirectory(Path.GetDirectoryName(storeFile)!);
        File.Delete(storeFile);

        await container.Resolve<BeforeStartupExecutor>().Execute();
        var servers = await new FileBackedServers(null, serversFile, null).ReadServers();

        Assert.True(File.Exists(storeFile));
        Assert.Empty(servers);
        Assert.Equal(nameof(Translations.IpsInsightsLoading), Translations.IpsInsightsLoading);
    }
}
