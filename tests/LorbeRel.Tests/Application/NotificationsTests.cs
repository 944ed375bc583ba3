using Autofac;
using AutoMapper;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.Resources;
using LorbeRel.Application.Services.InAppNotifications;
using LorbeRel.Application.Services.NotificationCenter;
using LorbeRel.Application.ViewModels.InAppNotifications;
using LorbeRel.Configuration.Ioc;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.Browser;
using LorbeRel.Infrastructure.LocalDatabase.InAppNotificationStorage;
using LorbeRel.Tests.Ipc;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using IEventFacade = BrareVan.Communication.InProcess.IEventFacade;

namespace LorbeRel.Tests.Application;

public class NotificationsTests
{
    /// <summary>The notification center's MQTT client (remote server): only its message event is used.</summary>
    private sealed class NotificationCenter : INotificationCenterClient
    {
        public INotificationCenterHistory History => null!;
        public void SendUserAck(string messageId, AckTrackTypes trackType) { }
        public Task SyncSubscriptions() => Task.CompletedTask;
        public Task DisconnectMqtt() => Task.CompletedTask;
        public Task ConnectMqtt() => Task.CompletedTask;
        public Task TryRevokeToken() => Task.CompletedTask;
        public event EventHandler<NotificationCenterMessageReceivedArgs>? NotificationCenterMessageReceived;
        public void Receive(NotificationCenterPayload payload) => NotificationCenterMessageReceived?.Invoke(this, new("topic", payload));
    }

    [Fact]
    public async Task APromotionFromTheNotificationCenterIsListedInTheInAppNotificationList()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Environment.GetEnvironmentVariable("XDG_DATA_HOME") ?? Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName);
        var builder = new ContainerBuilder();
        builder.RegisterModule<AutoMapperModule>();
        using var mappers = builder.Build();
        var events = InterfaceFake.Of<IEventFacade>();
        var user = InterfaceFake.Of<ICurrentUser>((name, _) => name == "get_User" ? new User(7, null!, "user") : null);
        var settings = InterfaceFake.Of<IOptionsMonitor<AppSettings>>((name, _) => name == "get_CurrentValue" ? new AppSettings { LocalizationCulture = "en-US" } : null);
        var service = new InAppNotificationService(new InAppNotificationRepository(mappers.Resolve<IMapper>()), events, settings, user,
            NullLogger<InAppNotificationService>.Instance);
        var presenter = new InAppNotificationPresenter(new UrlValidator(), service, NullLogger<InAppNotificationPresenter>.Instance,
            new ContentMapper(InterfaceFake.Of<IInAppNotificationsContentValidator>()));
        var center = new NotificationCenter();
        await new NotificationCenterMessageHandler(center,
            new[] { new PromotionalInAppNotificationProcessor(presenter, InterfaceFake.Of<IDateTimeProvider>(), NullLogger<PromotionalInAppNotificationProcessor>.Instance) },
            NullLogger<NotificationCenterMessageHandler>.Instance).OnAfterStartup();
        var messageId = Guid.NewGuid().ToString();

        center.Receive(new NotificationCenterPayload { Message = new Message { Data = new Data
        {
            Metadata = new Metadata { MessageId = messageId },
            Event = new Event { Type = InAppNotificationEventType.PROMO, Attributes = new Attributes
            {
                Icon = "sale", Title = "Spring sale " + messageId, Body = "Two years for one", CtaExtendedUrl = "https://example.com/offer",
            } },
        } } });
        await IpcTestWait.For(() => service.GetNotification(messageId) != null);

        var list = new InAppNotificationListViewModel(events, service, new InAppNotificationImageFallbackProvider(InterfaceFake.Of<IResourceFinder>()),
            NullLogger<LorbeRel.Application.ViewModels.InAppNotifications.Models.InteractiveInAppNotification>.Instance, NullLoggerFactory.Instance);
        await ((IActivate)list).ActivateAsync();

        Assert.Contains(list.Notifications, n => n.NotificationData.MessageId == messageId);
    }
}
