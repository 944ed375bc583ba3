/*
 * The alias makes this class implement the messaging-interfaces IBaseEvent rather than the
 * imported namespace's type.
 */
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

namespace LorbeRel.Core.Messages.DedicatedIp;

public sealed class DedicatedIpUiUpdateRequested : IBaseEvent;
