/*
 * Tags the current VPN state in analytics with the adapter kind. After startup it subscribes to
 * VpnConfigCreated. For VpnTechnology.OpenVpn it sets the technology meta to "dco" when the
 * adapter name equals Consts.DcoAdapterName and to "tap" otherwise; for any other technology it
 * unsets the meta. Each connection attempt also unsets it. Configurations created before
 * OnAfterStartup subscribes are not seen.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Notifications;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications.Connection;
using BridaLia.Package.Interfaces;
using LorbeRel.Core.Vpn;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class OpenVpnAdapterAnalyticsHandler(IEventTarget events, IBridaLiaContext analytics)
    : IAfterStartup, IHandleMessage<ConnectionAttemptNotification>
{
    private const string DcoAnalyticName = "dco";
    private const string TapAnalyticName = "tap";

    private readonly IEventTarget _events = events;
    private readonly IBridaLiaContext _analytics = analytics;

    public Task OnAfterStartup()
    {
        _events.Subscribe<VpnConfigCreated>(SetAdapterAnalytics);
        return Task.CompletedTask;
    }

    public Task SetAdapterAnalytics(VpnConfigCreated message, CancellationToken ct)
    {
        if (message.VpnTechnology != VpnTechnology.OpenVpn)
        {
            _analytics.UnsetCurrentStateTechnologyMeta();
            return Task.CompletedTask;
        }

        // Any adapter name other than the DCO constant is tagged "tap".
        _analytics.CurrentStateTechnologyMeta(message.AdapterName == Consts.DcoAdapterName
           ? DcoAnalyticName
           : TapAnalyticName);

        return Task.CompletedTask;
    }

    public Task Handle(ConnectionAttemptNotification message)
    {
        _analytics.UnsetCurrentStateTechnologyMeta();
        return Task.CompletedTask;
    }
}
