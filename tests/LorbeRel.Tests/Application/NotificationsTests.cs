using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Text;
using Autofac;
using Autofac.Core;
using Autofac.Core.Resolving;
using LorbeRel.Application.Services.InAppNotifications;
using LorbeRel.Application.Services.NotificationCenter;
using LorbeRel.Application.ViewModels.InAppNotifications;
using LorbeRel.Application.ViewModels.Shell.Enums;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Users;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Tests.Ipc;
using MQTTnet;
using MQTTnet.Protocol;
using MQTTnet.Server;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class NotificationsTests
{
    private static int FreePort()
    {
        using var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        return ((IPEndPoint)socket.LocalEndpoint).Port;
    }

    /// <summary>
    /// The notification center (NotificationCenterMessageHandler, an after-startup and user-change step)
    /// connects a user who signs in after the start to the broker the API's opt-in names (the API and the broker stand in on
    /// 127.0.0.1) and subscribes to the user's topic; a promotion the broker sends there lights the bell
    /// and is listed in the in-app notification list the bell opens. The classes from the app's container.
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

        // The app runs as LorbeRel.exe: the bell's icon fallback reads its WPF resources.
        using var appEntryAssembly = new AppEntryAssembly();
        using var container = ClientContainer.Build(b =>
        {
            SecurityScoreTests.AccountApiAt(b, new Uri(apiAddress));
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>()); // over the native analytics library (moosebridalia)
        });

        // The start's after-startup step (the other steps, theming's among them, need Windows), before
        // anyone is signed in (the start restores the user in a task of its own).
        var step = container.ComponentRegistry.RegistrationsFor(new TypedService(typeof(IAfterStartup))).Single(r => r.Activator.LimitType == typeof(NotificationCenterMessageHandler));
        await ((IAfterStartup)container.ResolveComponent(new ResolveRequest(new TypedService(typeof(IAfterStartup)), new ServiceRegistration(step.ResolvePipeline, step), []))).OnAfterStartup();
        // Then the user signs in (the sign-in's user change).
        var user = new User(7, new Credentials("user", new SecureString(), new List<LorbeRel.Core.Models.Vpn.VpnCredentials>()), "user");
        await container.Resolve<LorbeRel.Core.Interfaces.UserSession.ICurrentUserManager>().SetUser(user);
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

    /// <summary>
    /// A clicked toast starts the app with its arguments: the protocol the app's action center manager
    /// writes into the toast (AppModule gives it), then the compressed action arguments. The start hands
    /// them to ToastArgsInitializeStrategy, whose listeners open the toast's URL (the browser a stand-in).
    /// </summary>
    [Fact]
    public async Task AClickedToastsArgumentsReachTheAppsHandler()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-toast-").FullName);
        var opened = new List<string>();
        using var container = ClientContainer.Build(b =>
        {
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Application.IBrowser>((_, args) => { lock (opened) opened.Add((string)args[0]!); return Task.FromResult(true); }));
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>()); // over the native analytics library (moosebridalia)
        });
        var toasts = container.Resolve<IEnumerable<LorbeRel.Core.Interfaces.ToastNotifications.IActionCenterNotificationManager>>().OfType<LorbeRel.Application.ActionCenterNotificationManager>().Single();
        var protocol = (string)typeof(LorbeRel.Application.ActionCenterNotificationManager).GetField("_protocolAction", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(toasts)!;
        var action = LorbeRel.Core.Tools.ObjectCompressor.CompressObject(new LorbeRel.Core.Models.ToastNotifications.Notifications.NotificationActionArgs("promo",
            new Dictionary<string, string> { [LorbeRel.Core.Common.Consts.DeeplinkActionOpenUrl] = "https://example.com/offer" }));

        await container.Resolve<LorbeRel.Application.Services.ToastNotifications.ToastArgsInitializeStrategy>().Execute($"{protocol}:{action}");

        Assert.Equal(new[] { "https://example.com/offer" }, opened);
    }

    /// <summary>
    /// A push from the notification center whose button links a web page with no query string: the toast the push
    /// presenter shows, clicked (its button's arguments handed to the app's start, as Windows does), opens the page with
    /// the push's tracking parameters as its query string.
    /// </summary>
    [Fact]
    public async Task APushsButtonOpensItsPageWithTheTrackingParametersAsTheQuery()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-push-").FullName);
        var opened = new List<string>();
        var shown = new List<LorbeRel.Core.Models.ToastNotifications.Notifications.Notification>();
        using var container = ClientContainer.Build(b =>
        {
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Application.IBrowser>((_, args) => { lock (opened) opened.Add((string)args[0]!); return Task.FromResult(true); }));
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.ToastNotifications.IActionCenterNotificationManager>((name, args) =>
            {
                if (name == "ShowNotificationAsync") lock (shown) shown.Add((LorbeRel.Core.Models.ToastNotifications.Notifications.Notification)args[0]!);
                return null;
            }));
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>()); // over the native analytics library (moosebridalia)
        });
        var payload = new NotificationCenterPayload { Message = new Message
        {
            UserNotification = new UserNotification { Title = "Spring sale", Body = "Two years for one", Actions = [new LorbeRel.Core.Models.NotificationCenter.Contracts.Action { Name = "Buy", Url = "https://example.com/offer" }] },
            Data = new Data { Metadata = new Metadata { MessageId = Guid.NewGuid().ToString() }, Event = new Event { Type = InAppNotificationEventType.PROMO, Attributes = new Attributes() } },
        } };

        await container.Resolve<IPushNotificationPresenter>().ProcessNotification(payload);
        var button = Assert.Single(Assert.Single(shown).Actions);
        var toasts = container.Resolve<IEnumerable<LorbeRel.Core.Interfaces.ToastNotifications.IActionCenterNotificationManager>>().OfType<LorbeRel.Application.ActionCenterNotificationManager>().Single();
        var protocol = (string)typeof(LorbeRel.Application.ActionCenterNotificationManager).GetField("_protocolAction", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(toasts)!;
        await container.Resolve<LorbeRel.Application.Services.ToastNotifications.ToastArgsInitializeStrategy>().Execute($"{protocol}:{button.Arguments}");

        Assert.Equal(new[] { "https://example.com/offer?utm_medium=push&utm_source=windows" }, opened);
    }

    /// <summary>
    /// An in-app notification's action that is one of the app's own links (lorberel://checkforupdates),
    /// clicked in the list the bell opens (its row's button, as the list view's code-behind clicks it),
    /// reaches the link's action: the update check, which finds the feed's newer version through the
    /// updater service (as Settings -> General's check does, AppUpdateTests).
    /// </summary>
    [Fact]
    public async Task AnInAppNotificationsAppLinkEndsAtItsAction()
    {
        using var updater = new AppUpdateTests.UpdaterProcess("2.0.0");
        using var appEntryAssembly = new AppEntryAssembly();
        using var app = AppUpdateTests.App(updater.FeedUrl, register: b => b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>())); // over the native analytics library (moosebridalia)
        var found = new TaskCompletionSource();
        app.Resolve<BrareVan.Communication.InProcess.IEventFacade>().Subscribe<LorbeRel.Core.Models.Updates.UpdateWasFound>((_, _) => Task.FromResult(found.TrySetResult()));
        var notification = InAppNotificationBuilder.New(LorbeRel.Core.Common.NotificationOrigin.App)
            .OfType(LorbeRel.Core.Models.InAppNotifications.InAppNotificationType.Action)
            .WithTitle("Update").WithBody("Check for updates").WithCustomAction("Check", "lorberel://checkforupdates").WithExpiry(DateTime.UtcNow.AddDays(1));
        app.Resolve<IInAppNotificationService>().AddNotification(notification);

        var bell = app.Resolve<InAppNotificationsContainerViewModel>();
        await bell.NotificationsCommand.ExecuteAsync(null);
        var row = (LorbeRel.Application.ViewModels.InAppNotifications.Models.InteractiveInAppNotification)Assert.Single(
            app.Resolve<InAppNotificationListViewModel>().Notifications, n => n.NotificationData.Id == notification.Id);
        await row.ExecuteNotificationAction(LorbeRel.Core.Models.InAppNotifications.InAppInteractiveNotificationClickedSource.Header);

        await found.Task.WaitAsync(TimeSpan.FromMinutes(1));
    }

    /// <summary>
    /// A row of the in-app notification list the bell opens whose state is changed (as its preview's close
    /// changes it to shown) shows the new state.
    /// </summary>
    [Fact]
    public async Task AListedNotificationShowsItsChangedState()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-state-").FullName);
        using var appEntryAssembly = new AppEntryAssembly();
        using var container = ClientContainer.Build(b => b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>())); // over the native analytics library (moosebridalia)
        var notification = InAppNotificationBuilder.New(LorbeRel.Core.Common.NotificationOrigin.App)
            .OfType(LorbeRel.Core.Models.InAppNotifications.InAppNotificationType.Action)
            .WithTitle("Update").WithBody("Check for updates").WithExpiry(DateTime.UtcNow.AddDays(1));
        container.Resolve<IInAppNotificationService>().AddNotification(notification);

        await container.Resolve<InAppNotificationsContainerViewModel>().NotificationsCommand.ExecuteAsync(null);
        var row = (LorbeRel.Application.ViewModels.InAppNotifications.Models.InteractiveInAppNotification)Assert.Single(
            container.Resolve<InAppNotificationListViewModel>().Notifications, n => n.NotificationData.Id == notification.Id);
        await row.ChangeNotificationState(LorbeRel.Core.Models.InAppNotifications.InAppNotificationState.Shown);

        Assert.Equal(LorbeRel.Core.Models.InAppNotifications.InAppNotificationState.Shown, row.State);
    }

    /// <summary>
    /// A promotion from the notification center that names no icon, given to the in-app notification presenter
    /// (the app's container's), is kept for the in-app notification list like one with an icon.
    /// </summary>
    [Fact]
    public async Task APromotionWithoutAnIconIsKeptForTheInAppNotificationList()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-no-icon-").FullName);
        using var container = ClientContainer.Build(b => b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>())); // over the native analytics library (moosebridalia)
        var messageId = Guid.NewGuid().ToString();
        var payload = new NotificationCenterPayload { Message = new Message { Data = new Data
        {
            Metadata = new Metadata { MessageId = messageId },
            Event = new Event { Type = InAppNotificationEventType.PROMO, Attributes = new Attributes
            {
                Title = "Spring sale", Body = "Two years for one", CtaExtendedUrl = "https://example.com/offer",
            } },
        } } };

        await container.Resolve<IInAppNotificationPresenter>().ProcessNotification(payload);

        Assert.NotNull(container.Resolve<IInAppNotificationService>().GetNotification(messageId));
    }

    /// <summary>
    /// A dynamic notification's details, as the details resolver puts them in the popup (the app's container
    /// conductor) on a details request, deactivated without closing and shown again, still handle their dynamic buttons: a click is reported as the
    /// notification's CTA click, which reaches the in-app notification manager.
    /// </summary>
    [Fact]
    public async Task ADynamicNotificationShownAgainStillHandlesItsButtons()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lorberel-dynamic-").FullName);
        var log = new LorbeRel.Tests.Service.LogRecorder();
        using var container = ClientContainer.Build(b =>
        {
            b.RegisterInstance<Microsoft.Extensions.Logging.ILoggerProvider>(log);
            b.RegisterInstance(InterfaceFake.Of<LorbeRel.Core.Interfaces.Analytics.IBridaLiaAnalytics>()); // over the native analytics library (moosebridalia)
        });
        var events = container.Resolve<LorbeRel.Core.Interfaces.IEventFacade>();
        var popup = container.Resolve<InAppNotificationDetailsContainerViewModel>();
        await container.Resolve<BrareVan.Communication.InProcess.IEventFacade>().PublishAsync(new LorbeRel.Core.Messages.InAppNotifications.InAppNotificationDetailsRequested(new LorbeRel.Core.Models.InAppNotifications.InAppNotificationData
            { AppNotification = new() { Title = "Spring sale", DynamicMainBodyContent = new() } }));
        await IpcTestWait.For(() => popup.Details is InAppDynamicNotificationDetailsViewModel);
        await ((Caliburn.Micro.IActivate)popup).ActivateAsync();
        await ((Caliburn.Micro.IDeactivate)popup).DeactivateAsync(false);
        await ((Caliburn.Micro.IActivate)popup).ActivateAsync();

        // The manager then refuses the click's CTA source (none of its cases names it).
        await Record.ExceptionAsync(() => events.PublishAsync(new InAppNotificationsDynamicButtonClicked("https://example.com/offer", "Buy", "buy", closeWindowAfterExecution: false)));

        Assert.True(log.Contains("Notification interaction received"));
    }
}
