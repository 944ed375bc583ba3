using BrareVan.Communication.InProcess;
using FendaTo.Core.Interfaces;
using LorbeRel.Application.UIServices.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Infrastructure.Meshnet;
using Caliburn.Micro;
using LorbeRel.Application.Commands;
using LorbeRel.Application.UIServices.Meshnet.Service;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.Meshnet.InviteModals.AcceptInviteModal;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.InAppNotifications;
using Microsoft.Extensions.Logging.Abstractions;
using Autofac;
using BrareVan.Communication.InProcess.Autofac;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.Meshnet.LinkedDevices;
using LorbeRel.Application.ViewModels.Meshnet.Lists.LinkDevices;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Configuration.Ioc.Services;
using LorbeRel.Core.Models.Meshnet;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Tests.Application;

public class MeshnetTests
{
    private readonly List<object?> _published = new();

    /// <summary>The device service over the real repository; the Meshnet API (remote) answers from a mesh map with one peer.</summary>
    private (MeshnetServiceDevices Devices, MeshnetDeviceRepository Repository) Build(bool apiAcceptsPermissions)
    {
        var api = InterfaceFake.Of<IMeshnetApiClient>((name, _) => name switch
        {
            nameof(IMeshnetApiClient.GetPeers) => Result.Ok(new MeshnetMap
            {
                Hostname = "this-pc", Addresses = new[] { "100.64.0.1" },
                Peers = new[] { new MeshnetMapPeer { Identifier = "peer-1", Hostname = "phone", Addresses = new[] { "100.64.0.2" } } },
            }),
            nameof(IMeshnetApiClient.PermissionIncomingConnection) => apiAcceptsPermissions ? Result.Ok() : Result.Fail("refused", 400),
            _ => null,
        });
        var repository = new MeshnetDeviceRepository(api, InterfaceFake.Of<IPersistentMeshnetKeysProvider>(), NullLogger<MeshnetDeviceRepository>.Instance);
        var events = InterfaceFake.Of<IEventFacade>((name, args) => { _published.Add(args.FirstOrDefault()); return null; });
        var manager = InterfaceFake.Of<IMeshnetManager>((name, _) => name.StartsWith("Reapply") ? MeshnetReturnStatus.Success : null);
        var devices = new MeshnetServiceDevices(repository, manager, events, InterfaceFake.Of<IMeshnetServiceRefresher>(),
            NullLogger<MeshnetServiceDevices>.Instance, InterfaceFake.Of<IDeveloperAnalytics>());
        return (devices, repository);
    }

    [Fact]
    public async Task AllowingIncomingConnectionsOnAListedDeviceUpdatesItAndTheAllowedPeers()
    {
        var (devices, repository) = Build(apiAcceptsPermissions: true);

        var phone = Assert.Single(await devices.Devices());
        var status = await devices.PermissionIncomingConnection(phone, true);

        Assert.Equal(MeshnetReturnStatus.Success, status);
        Assert.Equal(("phone", "100.64.0.2"), (phone.MagicDns, phone.DeviceIp));
        Assert.True((await devices.GetDeviceByIp("100.64.0.2")).AllowIncomingConnections);
        Assert.Equal(new[] { "100.64.0.2" }, repository.PeersAllowingIncomingConnections().Select(a => a.ToString()));
        Assert.Single(_published.OfType<MeshnetPeersUpdated>());
    }

    [Fact]
    public async Task APermissionTheApiRefusesIsReportedAsAnErrorAndNotAnnounced()
    {
        var (devices, repository) = Build(apiAcceptsPermissions: false);

        var phone = Assert.Single(await devices.Devices());
        var status = await devices.PermissionIncomingConnection(phone, true);

        Assert.Equal(MeshnetReturnStatus.Error, status);
        Assert.False(phone.AllowIncomingConnections);
        Assert.Empty(repository.PeersAllowingIncomingConnections());
        Assert.Empty(_published.OfType<MeshnetPeersUpdated>());
    }

    [Fact]
    public async Task AcceptingAnExpiredInviteShowsTheExpiredInviteDialog()
    {
        var api = InterfaceFake.Of<IMeshnetApiClient>((name, _) =>
            name == nameof(IMeshnetApiClient.AcceptInvite) ? Result.Fail("invite expired", 101111) : null);
        var repository = new MeshnetDeviceRepository(api, InterfaceFake.Of<IPersistentMeshnetKeysProvider>(), NullLogger<MeshnetDeviceRepository>.Instance);
        var events = InterfaceFake.Of<IEventFacade>((_, args) => { _published.Add(args.FirstOrDefault()); return null; });
        var invites = new MeshnetServiceInvites(repository, InterfaceFake.Of<IMeshnetServiceRefresher>(), InterfaceFake.Of<IInAppNotificationService>(),
            events, NullLogger<MeshnetServiceInvites>.Instance, InterfaceFake.Of<IDeveloperAnalytics>());
        var shown = new List<object?>();
        var dialogs = InterfaceFake.Of<IDialogService>((name, args) => { if (name == "ShowModal") shown.Add(args[0]); return null; });
        var dialog = new MeshnetAcceptInviteModalViewModel(events, "friend@example.com", "token-1", invites, InterfaceFake.Of<ISharedFeatureConfig>(),
            dialogs, NullLogger<MeshnetAcceptInviteModalViewModel>.Instance, InterfaceFake.Of<ICommandFactory>());
        await ((IActivate)dialog).ActivateAsync();

        await dialog.AcceptInvitation();

        Assert.IsType<MeshnetExpiredInviteModalViewModel>(Assert.Single(shown));
        Assert.False(dialog.IsLoading);
        Assert.Single(_published.OfType<RefreshMeshnetInvitationList>());
    }

    [Fact]
    public async Task ViewingAReceivedInviteOpensItsAcceptDialog()
    {
        // The bus and the Meshnet module's handlers as the app registers them; the accept dialog as UIModule
        // gives it (built per invite from the named email and inviteToken), over faked services.
        var shown = new List<object?>();
        var builder = new ContainerBuilder();
        builder.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration()));
        builder.RegisterModule(new MeshnetModule());
        builder.RegisterType<MeshnetAcceptInviteModalViewModel>();
        builder.RegisterInstance(InterfaceFake.Of<IDialogService>((name, args) => { if (name == "ShowModal") shown.Add(args[0]); return null; }));
        builder.RegisterInstance(InterfaceFake.Of<IMeshnetServiceInvites>());
        builder.RegisterInstance(InterfaceFake.Of<ISharedFeatureConfig>());
        builder.RegisterInstance(InterfaceFake.Of<ICommandFactory>());
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        await using var container = builder.Build();
        var received = new MeshnetReceivedInvitationsListViewModel(InterfaceFake.Of<ITranslationProvider>(), container.Resolve<IEventFacade>(),
            InterfaceFake.Of<ILinkedDevicesService>(), InterfaceFake.Of<IMeshnetDocumentationUrlsHandler>(), NullLogger<MeshnetReceivedInvitationsListViewModel>.Instance);

        await received.ViewInvite(new MeshnetInvitation("friend@example.com", "token-1", "2030-01-01"));

        Assert.Equal("friend@example.com", Assert.IsType<MeshnetAcceptInviteModalViewModel>(Assert.Single(shown)).Email);
    }
}
