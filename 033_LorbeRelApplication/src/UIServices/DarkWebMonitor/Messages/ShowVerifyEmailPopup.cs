/*
 * Event struct that delivers the dark web monitor subscription to the verify-email popup handler.
 * The getter is readonly, so reading it from a readonly instance needs no defensive copy.
 */
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.DarkWebMonitor;

namespace LorbeRel.Application.UIServices.DarkWebMonitor.Messages;

public struct ShowVerifyEmailPopup : IBaseEvent
{
    public ShowVerifyEmailPopup(DarkWebMonitorSubscription subscription)
    {
        _subscription = subscription;
    }

    public DarkWebMonitorSubscription Subscription
    {
        readonly get => _subscription;
        set => _subscription = value;
    }

    private DarkWebMonitorSubscription _subscription;
}
