/*
 * Event carrying a new dark web monitor state; the alias makes IBaseEvent here the LorbeRel
 * messaging interface, not the BrareVan one.
 */
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;

public sealed record DarkWebMonitorStateUpdated(DarkWebMonitorState NewState) : IBaseEvent;
