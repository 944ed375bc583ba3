/*
 * Payload-free in-process event class; receiving it is the whole signal.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.DarkWebMonitor;

public class DarkWebMonitorCachedSubscriptionsChanged : IBaseEvent;
