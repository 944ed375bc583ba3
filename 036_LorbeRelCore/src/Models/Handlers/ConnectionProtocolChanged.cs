/*
 * In-process event carrying a connection protocol value, held in a readonly field set once at
 * construction.
 */
using MediatR;
using LorbeRel.Core.Models.Settings;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Handlers;

public sealed class ConnectionProtocolChanged(ConnectionProtocol connectionProtocol) : IBaseEvent
{
    public readonly ConnectionProtocol ConnectionProtocol = connectionProtocol;
}
