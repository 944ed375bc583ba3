using System.Reflection;
using Autofac;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.Tests.Ipc;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Utilities;
using ThreatProtectionService.Configuration;
using ThreatProtectionService.Core.Interfaces.Settings;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class ThreatProtectionTests
{
    /// <summary>The app's Threat Protection clients, from the app's container, against the started service.</summary>
    [Fact]
    public async Task SettingsTheAppSendsReachTheThreatProtectionServiceOverItsPipe()
    {
        using var service = ContainerProvider.BuildContainer();
        service.Resolve<ThreatProtectionService.Service>();
        await IpcTestWait.For(() => ChannelUtilities.Exists($"V2\\{ContainerProvider.Channel}"));

        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-tp-").FullName);
        using var app = ClientContainer.Build();
        IpcOptions.Instance.PipesPattern = ContainerProvider.Channel + "*";
        await app.Resolve<Melranex.Communication.Ipc.Discovery.IPipeDiscovery>().InitialSetup();

        await app.Resolve<IThreatProtectionSettingsIpcClient>().SetThreatProtectionSettings(new ThreatProtectionSettings
        {
            ThreatProtectionFolderPath = Path.Combine(Path.GetTempPath(), "tp-app-" + Guid.NewGuid().ToString("N")), WebMonitoringEndpoint = "http://127.0.0.1:2/", IsProd = true,
        });
        var applied = service.Resolve<IThreatProtectionSettings>().Get();
        Assert.Equal(("http://127.0.0.1:2/", true), (applied.UrlMonitoringEndpoint, applied.IsProd));

        // The version query reaches the service's Settings (its version is its entry assembly's, as its start sets it).
        global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(ThreatProtectionService.Service).Assembly, null!);
        Assert.Equal("1.0.0", await app.Resolve<IThreatProtectionSettingsIpcClient>().GetThreatProtectionVersion());

        // File protection: the app's client reaches the service's FileProtectionIpc through the pipe hub.
        var files = app.Resolve<IFileProtectionIpcClient>();
        await files.Start(deepScanEnabled: false);
        Assert.True(await files.IsStarted());
        Assert.Empty(await files.GetHistory(10, 0)); // malware only: nothing found yet
    }

    [Fact]
    public async Task WebProtectionScreensReadTheServicesUrlProtectionOverItsPipe()
    {
        using var service = ContainerProvider.BuildContainer();
        service.Resolve<ThreatProtectionService.Service>();
        await IpcTestWait.For(() => ChannelUtilities.Exists($"V2\\{ContainerProvider.Channel}"));

        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-tp-").FullName);
        using var app = ClientContainer.Build();
        var web = app.Resolve<LorbeRel.Core.Interfaces.ThreatProtection.IWebProtectionService>();

        // Turned on with a token: the service's URL protection starts its web filter through 072's Libmangler, whose
        // native library isn't built here, so protection stays off, with no sites yet.
        await app.Resolve<IThreatProtectionSettingsIpcClient>().UpdateToken("token");
        await web.Start();
        Assert.Equal((false, 0, 0, true, false), (await web.IsStarted(), (await web.GetReferrers()).Count(),
            (await web.GetThreatCategories()).Length, await web.WasReferrersListUpdated(), await web.WasReferrersListUpdated()));
    }
}

/// <summary>
/// An interface whose members answer their return type's default, or what <c>answer</c> gives by member name:
/// for outside hosts only (the browser, Windows' dialogs), never for a class the project holds.
/// </summary>
public class InterfaceFake : DispatchProxy
{
    private Func<string, object?[], object?> _answer = (_, _) => null;

    public static T Of<T>(Func<string, object?[], object?>? answer = null) where T : class
    {
        var fake = Create<T, InterfaceFake>();
        if (answer != null)
        {
            ((InterfaceFake)(object)fake)._answer = answer;
        }
        return fake;
    }

    protected override object? Invoke(MethodInfo? method, object?[]? args)
    {
        var result = _answer(method!.Name, args ?? Array.Empty<object?>());
        var type = method.ReturnType;
        if (result != null || type == typeof(void))
        {
            return result is not Task && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>)
                ? typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, new[] { result })
                : result;
        }
        if (type == typeof(Task)) return Task.CompletedTask;
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
        {
            var inner = type.GetGenericArguments()[0];
            return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(inner).Invoke(null, new[] { inner.IsValueType ? Activator.CreateInstance(inner) : null });
        }
        return type.IsValueType ? Activator.CreateInstance(type) : null;
    }
}
