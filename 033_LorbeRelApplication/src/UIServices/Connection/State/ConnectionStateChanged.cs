/*
 * An empty in-process event type that signals a change in connection state.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.UIServices.Connection.State;

public class ConnectionStateChanged : IBaseEvent
{
}
