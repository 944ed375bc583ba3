/*
 * Event record carrying the IP address of a disconnected Meshnet client.
 */
using System.Net;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public record MeshnetClientDisconnectedEvent(IPAddress ClientIp) : IBaseEvent;
