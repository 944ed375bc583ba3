using Liberation.Configuration;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Contracts.Exceptions;
using LorbeRel.Service.Logging;
using LorbeRel.Service.Settings.Storage;

namespace LorbeRel.Tests.Service;

[Collection(ServiceStartCollection.Name)]
public class SettingsStorageTests
{
    /// <summary>Runs a test that writes the service's settings file (beside it); the other service tests find it as it was.</summary>
    internal static Task KeepingTheServiceSettingsFile(Func<string, Task> test)
    {
        var file = Path.Combine(AppContext.BaseDirectory, "lorberel-service.config");
        return KeepingTheFiles(() => test(file), file);
    }

    /// <summary>
    /// Runs a test that sets files other tests and later runs also use (the machine's among them): however
    /// the test ends, each file is put back as it was, or deleted where there was none.
    /// </summary>
    internal static async Task KeepingTheFiles(Func<Task> test, params string[] files)
    {
        var previous = files.Select(file => File.Exists(file) ? File.ReadAllBytes(file) : null).ToArray();
        try
        {
            await test();
        }
        finally
        {
            for (var i = 0; i < files.Length; i++)
            {
                if (previous[i] is { } content)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(files[i])!);
                    File.WriteAllBytes(files[i], content);
                }
                else if (File.Exists(files[i]))
                {
                    File.Delete(files[i]);
                }
            }
        }
    }

    /// <summary>
    /// A damaged settings file: the service's settings storage, as its modules register it, fails loading
    /// (the service's start) and saving with the service's own exception.
    /// </summary>
    [Fact]
    public Task ADamagedSettingsFileEndsInTheServicesOwnException() => KeepingTheServiceSettingsFile(file =>
    {
        SandboxAssembliesCache.Initialize(typeof(LorbeRel.Service.Service).Assembly, Environment.ProcessPath);
        using var container = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
        var storage = container.ResolveWithoutLifeTimeScope<ISettingsStorage>();
        storage.Save(storage.Load());
        File.WriteAllText(file, File.ReadAllText(file).Replace("<serviceSettings", "<serviceSettings damaged=\"1\""));

        var loading = Assert.Throws<LorbeRelServiceException>(storage.Load);
        Assert.Equal("ErrorLoadingSettings", loading.Message);
        Assert.IsAssignableFrom<System.Configuration.ConfigurationException>(loading.InnerException);
        Assert.Equal("ErrorLoadingSettings", Assert.Throws<LorbeRelServiceException>(() => storage.Save(new())).Message);
        return Task.CompletedTask;
    });
}
