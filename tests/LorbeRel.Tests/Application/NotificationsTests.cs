using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Autofac;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.LorbeRel.Infrastructure.Http;
using FeatureConfig;
using FeatureConfig.Abstractions;
using FeatureConfig.Abstractions.Contracts;
using FeatureConfig.Core.Model;
using LorbeRel.Application.Services.NotificationCenter;
using LorbeRel.Application.ViewModels.InAppNotifications;
using LorbeRel.Application.ViewModels.Shell.Enums;
using LorbeRel.Shared.Extensions.Autofac;
using LorbeRel.Configuration.Ioc;
using LorbeRel.Configuration.Ioc.Infrastructure;
using LorbeRel.Configuration.Ioc.Services;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Users;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Infrastructure.Authentication;
using LorbeRel.Tests.Ipc;
using Microsoft.Extensions.Logging.Abstractions;
using MQTTnet;
using MQTTnet.Protocol;
using MQTTnet.Server;
using LorbeRelFeatureConfig = LorbeRel.FeatureConfig.LorbeRelFeatureConfig;

namespace LorbeRel.Tests.Application;

public class NotificationsTests
{
    /// <summary>The feature config files on the CDN: each one empty.</summary>
    private sealed class ConfigFiles : IFileProvider
    {
        private const string Empty = """{"Version":1,"Configs":[]}""";

        public Task<FileDownloadResult> GetAsync(string fileName, CancellationToken ct) => Task.FromResult(new FileDownloadResult(
            fileName.EndsWith(".sha1") ? Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Empty))) : Empty, DateTimeOffset.UtcNow));
    }

    private static int FreePort()
    {
        using var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        return ((IPEndPoint)socket.LocalEndpoint).Port;
    }

    /// <summary>
    /// The notification center's start (NotificationCenterMessageHandler's after-startup step) connects
    /// the signed-in user to the broker the API's opt-in names (the API and the broker stand in on
    /// 127.0.0.1) and subscribes to the user's topic; a promotion the broker sends there lights the bell
    /// and is listed in the in-app notification list the bell opens. The notification classes are the
    /// ones NotificationsInfrastructureModule, NotificationsModule and InAppNotificationsModule register,
    /// with their lifetimes.
    /// </summary>
    [Fact]
    public async Task APromotionFromTheNotificationCenterIsListedInTheInAppNotificationList()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-notifications-").FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
        var brokerPort = FreePort();
        using var broker = new MqttServerFactory().CreateMqttServer(new MqttServerOptionsBuilder()
            .WithDefaultEndpoint().WithDefaultEndpointBoundIPAddress(IPAddress.Loopback).WithDefaultEndpointPort(brokerPort).Build());
        var subscribed = new List<string>();
        broker.ValidatingConnectionAsync += e =>
        {
            if (e.UserName != "nc-user" || e.Password != "nc-pass")
            {
                e.ReasonCode = MqttConnectReasonCode.BadUserNameOrPassword;
            }
            return Task.CompletedTask;
        };
        broker.ClientSubscribedTopicAsync += e => { lock (subscribed) subscribed.Add(e.TopicFilter.Topic); return Task.CompletedTask; };
        await broker.StartAsync();

        // The API: the notification center opt-in names the broker and its credentials.
        var apiAddress = $"http://127.0.0.1:{FreePort()}/";
        using var api = new HttpListener();
        api.Prefixes.Add(apiAddress);
        api.Start();
        _ = Task.Run(async () =>
        {
            while (api.IsListening)
            {
                var context = await api.GetContextAsync();
                var found = context.Request.Url!.AbsolutePath == "/v1/notifications/tokens";
                context.Response.StatusCode = found ? 200 : 404;
                if (found)
                {
                    await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(ApiJson.Serialize(new OptIn
                    {
                        Endpoint = new Uri($"mqtt://127.0.0.1:{brokerPort}"), UserName = "nc-user", Password = "nc-pass",
                        IssuedAt = DateTime.UtcNow, ExpiresAt = DateTime.UtcNow.AddHours(1),
                    })));
                }
                context.Response.Close();
            }
        });

        var settings = LoginLogoutTests.StoredSettings(root);
        var featureConfig = new FeatureConfigFactoryBuilder().WithFileProvider(new ConfigFiles()).WithAppEnvironment("default", new Version(1, 0))
            .WithFileBackedCache(Path.Combine(root, "FeatureConfig")).WithConfigSettings(new ConfigSettings { RefreshTimeSpan = TimeSpan.FromHours(1) })
            .Build().Create(FeatureConfigModule.AppConfigName);
        await featureConfig.Synchronize();

        global::Liberation.Configuration.SandboxAssembliesCache.Initialize(typeof(SettingsInfrastructureModule).Assembly, Environment.ProcessPath);
        var builder = new ContainerBuilder();
        typeof(SettingsInfrastructureModule).GetMethod("RegisterConfiguration", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, new object[] { builder });
        builder.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration()));
        builder.RegisterType<ConnectionTests.UiEvents>().As<LorbeRel.Core.Interfaces.IEventFacade>().SingleInstance();
        builder.RegisterModule<AutoMapperModule>();
        builder.RegisterModule<PeriodicTasksModule>();
        builder.RegisterModule<NotificationsInfrastructureModule>();
        // NotificationsModule's in-app path, one instance each as it registers them: the message handler
        // (the notification center's after-startup step), the promotion processor and presenter, the
        // in-app notification service and the manager that stores the list's state changes (its
        // browser, trust-pass, pipe-command and navigation parts, a click's, are absent here).
        var absent = new Autofac.Core.ResolvedParameter((p, c) => !c.IsRegistered(p.ParameterType), (_, _) => null!);
        foreach (var type in new[]
        {
            typeof(NotificationCenterMessageHandler), typeof(PromotionalInAppNotificationProcessor),
            typeof(LorbeRel.Application.Services.InAppNotifications.InAppNotificationPresenter),
            typeof(LorbeRel.Application.Services.InAppNotifications.InAppNotificationService),
            typeof(LorbeRel.Application.Services.InAppNotifications.ContentMapper),
            typeof(LorbeRel.Application.Services.InAppNotifications.ContentValidator),
            typeof(LorbeRel.Application.Services.InAppNotifications.NotificationsHttpClient),
            typeof(LorbeRel.Application.Services.InAppNotifications.InAppNotificationManager),
        })
        {
            builder.RegisterType(type).AsImplementedInterfaces().AsSelf().WithParameter(absent).SingleInstance();
        }
        // The list as InAppNotificationsModule registers it (the module also names the details
        // screens, whose types name WPF's).
        builder.RegisterType<InAppNotificationListViewModel>().AsSelf().SingleInstance();
        // The bell the main screens hold, one instance as InAppNotificationsModule registers it (its
        // downloads list and transfers, file sharing's, are absent here), with ShellViewModelModule's
        // command factory.
        builder.RegisterType<InAppNotificationsContainerViewModel>().AsSelf().WithParameter(absent).SingleInstance();
        builder.Singletons().Add<LorbeRel.Application.Commands.CommandFactory, LorbeRel.Application.Commands.ICommandFactory>(null, false, false, false);
        builder.RegisterType<InAppNotificationImageFallbackProvider>().As<LorbeRel.Application.Core.ViewModels.InAppNotifications.IInAppNotificationImageFallbackProvider>().SingleInstance();
        builder.RegisterInstance(settings).AsImplementedInterfaces();
        builder.RegisterInstance(new LorbeRel.Infrastructure.Settings.StaticAppSettings("stable", LorbeRel.Core.Enums.CurrentRunningApplication.WindowsApp))
            .As<LorbeRel.Core.Interfaces.Settings.IStaticAppSettings>();
        builder.RegisterInstance(new LorbeRelFeatureConfig(featureConfig)).AsImplementedInterfaces();
        builder.RegisterType<CurrentUser>().AsSelf().SingleInstance();
        builder.RegisterType<BrareVan.LorbeRel.Security.Contracts.Models.Users.SignedInUser>().AsImplementedInterfaces().AsSelf().SingleInstance();
        builder.RegisterType<global::Liberation.OS.OsInfoRetriever>().As<global::Liberation.OS.IOsInfoRetriever>().SingleInstance();
        builder.RegisterType<LorbeRel.Infrastructure.Parallel.SequentialTaskFactory>().AsImplementedInterfaces().SingleInstance();
        builder.RegisterType<LorbeRel.Infrastructure.Browser.UrlValidator>().As<LorbeRel.Core.Interfaces.Application.IUrlValidator>().SingleInstance();
        builder.RegisterType<LorbeRel.Core.Common.RealDateTimeProvider>().As<LorbeRel.Core.Interfaces.DateTimeProvider.IDateTimeProvider>().SingleInstance();
        // The app executable's WPF resources the icon fallback looks in (here the entry assembly is the test host).
        builder.RegisterInstance(InterfaceFake.Of<LorbeRel.Application.Core.Services.Resources.IResourceFinder>());
        builder.RegisterType<NotificationCenterApiClient>().As<INotificationCenterApiClient>().SingleInstance();
        // The API address, pointed at the stand-in.
        builder.Register(c => new HttpRequestProcessor(new Lazy<IUserTokenProvider>(() =>
                new PersistentUserTokenProvider(null!, settings, NullLogger<PersistentUserTokenProvider>.Instance)), new HttpClient { BaseAddress = new Uri(apiAddress) }))
            .As<IHttpRequestProcessor>().SingleInstance();
        await using var container = builder.Build();

        var user = new User(7, new Credentials("user", new SecureString(), new List<LorbeRel.Core.Models.Vpn.VpnCredentials>()), "user");
        container.Resolve<BrareVan.LorbeRel.Security.Contracts.Models.Users.SignedInUser>().SetUser(user);
        await container.Resolve<CurrentUser>().OnUserChangedAsync(user);
        await container.Resolve<IEnumerable<IAfterStartup>>().OfType<NotificationCenterMessageHandler>().Single().OnAfterStartup();
        var userTopic = container.Resolve<IUniqueMachineUserIdGenerator>().GetUniqueAppUserId(user);
        await IpcTestWait.For(() => { lock (subscribed) return subscribed.Contains(userTopic); });

        var messageId = Guid.NewGuid().ToString();
        var payload = new NotificationCenterPayload { Message = new Message { Data = new Data
        {
            Metadata = new Metadata { MessageId = messageId },
            Event = new Event { Type = InAppNotificationEventType.PROMO, Attributes = new Attributes
            {
                Icon = "sale", Title = "Spring sale " + messageId, Body = "Two years for one", CtaExtendedUrl = "https://example.com/offer",
            } },
        } } };
        await broker.InjectApplicationMessage(new InjectedMqttApplicationMessage(new MqttApplicationMessageBuilder()
            .WithTopic(userTopic).WithPayload(System.Text.Json.JsonSerializer.Serialize(payload)).Build()) { SenderClientId = "notification-center" });
        var service = container.Resolve<IInAppNotificationService>();
        await IpcTestWait.For(() => service.GetNotification(messageId) != null);

        // The bell lights for it; opening the list from the bell lists it and turns the bell to the open panel.
        var bell = container.Resolve<InAppNotificationsContainerViewModel>();
        await IpcTestWait.For(() => bell.NotificationsState == NotificationButtonState.NewNotificationsAvailable);
        await bell.NotificationsCommand.ExecuteAsync(null);

        var list = container.Resolve<InAppNotificationListViewModel>();
        Assert.Same(list, bell.InAppNotifications);
        Assert.Contains(list.Notifications, n => n.NotificationData.MessageId == messageId);
        Assert.Equal(NotificationButtonState.NotificationsPanelOpen, bell.NotificationsState);
        await container.Resolve<INotificationCenterClient>().DisconnectMqtt();
        await broker.StopAsync();
    }
}
